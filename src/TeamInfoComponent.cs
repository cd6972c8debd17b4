/*
 * Puts a team's name and colour on a UI Text, which must be assigned before either call.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamInfoComponent : MonoBehaviour
{
    [SerializeField] protected Text TeamName;

    public void SetName(string name) { TeamName.text = name; }
    public void SetColor(Color cr) { TeamName.color = cr; }
}
