// Stand-in for Unity Standard Assets' Grayscale image effect: a plain switch; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Grayscale : MonoBehaviour
    {
    }
}
