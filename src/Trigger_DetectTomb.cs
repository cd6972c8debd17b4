/*
 * Sorts tombstones entering this trigger into the owner's lists of own-team and other-team tombs,
 * without duplicates, and removes them on exit.
 */
using UnityEngine;

public class Trigger_DetectTomb : MonoBehaviour
{
    [SerializeField] protected     AIController Owner;

    // Callback.
    private void OnTriggerEnter(Collider collider)
    {
        DroppedPickup_TombStone tomb = collider.GetComponent<DroppedPickup_TombStone>();
        if (null != tomb) 
        {
            // A tomb still at its default team of -1 goes into AllTS_Other unless the owner's team
            // is also -1.
            if (tomb.TeamID != Owner.TeamID &&
                Owner.AllTS_Other.IndexOf(tomb) == -1)
            {
                Owner.AllTS_Other.Add(tomb);
            }
            else if (tomb.TeamID == Owner.TeamID &&
                    Owner.AllTS_Self.IndexOf(tomb) == -1)
            {
                Owner.AllTS_Self.Add(tomb);
            }
        }
    }
    private void OnTriggerExit(Collider collider)
    {
        DroppedPickup_TombStone tomb = collider.GetComponent<DroppedPickup_TombStone>();
        if (null != tomb) 
        {
            // On exit the list is chosen by the tomb's team at that moment, so a tomb whose team
            // changed while inside is looked up in the other list.
            if (tomb.TeamID != Owner.TeamID &&
                    Owner.AllTS_Other.IndexOf(tomb) != -1)
            {
                Owner.AllTS_Other.Remove(tomb);
            }
            else if (tomb.TeamID == Owner.TeamID &&
                    Owner.AllTS_Self.IndexOf(tomb) != -1)
            {
                Owner.AllTS_Self.Remove(tomb);
            }
        }
    }
}
