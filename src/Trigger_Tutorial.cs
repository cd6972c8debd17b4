/*
 * Advances a tutorial step when a live team-1 agent enters: hides this step's object, shows the
 * next one if any, and reports Tuto_Step to the tutorial mode.
 */
using UnityEngine;

public class Trigger_Tutorial : MonoBehaviour
{
    [SerializeField] protected GameMode_Tutorial GT;
    [SerializeField] protected GameObject Tuto_GO;
    [SerializeField] protected GameObject Tuto_NextGO;
    [SerializeField] protected int    Tuto_Step;

    private void OnTriggerEnter(Collider collider)
    {
        AAgent agent = collider.GetComponent<AAgent>();
        if (null != agent && agent.IsAlive && agent.IsSameTeam(1))
        {
            // Tuto_GO must be assigned, and each later entry repeats the step.
            Tuto_GO.SetActive(false);
            if (null != Tuto_NextGO) { Tuto_NextGO.SetActive(true); }
            if (null != GT) { GT.DoTutorial_Step(Tuto_Step); }
        }
    }
}
