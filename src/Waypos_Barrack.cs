/*
 * A barrack waypoint whose needed strength is the linked neutral's current fight strength, or the
 * inspector value when none is linked.
 */
using UnityEngine;

public class Waypos_Barrack : Waypos 
{
    [SerializeField] protected      int         needStrength;
    [SerializeField] protected      AINeutral   Associated;

    // Member Methods.
    public int NeedStrength { 
        get {
            if (null != Associated) {
                return Associated.GetFightStrength();
            }
            return needStrength; 
        }
    }
}
