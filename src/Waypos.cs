using UnityEngine;

/// <summary>
/// Waypoint marker: barracks are placed on them and AI robots tour them.
/// </summary>
public class Waypos : MonoEnhance
{
}
