/*
 * Shows a dropped pickup as one of several inspector-configured soldier sprites, chosen by soldier
 * ID.
 */
using UnityEngine;

public class DroppedPickup_Bubble : DroppedPickup
{
    [System.Serializable]
    public class TSoliderElem
    {
        public int      ID;
        public Sprite   Spr;
    }

    [SerializeField] protected    TSoliderElem[]          elems;


    // Member Methods.
    public int TeamID { get; set; }
    public int SoliderID { get; protected set; }

    /// <summary>
    /// Scans elems in order and applies the first match; an ID with no match leaves SoliderID and
    /// the sprite as they were.
    /// </summary>
    public void SetSoliderID(int ID)
    {
        foreach (TSoliderElem elem in elems) {
            if (elem.ID == ID) {
                SoliderID = ID;
                SetPickupSpr(elem.Spr);
                break;
            }
        }
    }

}
