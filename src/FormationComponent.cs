/*
 * Keeps one formation object per EFORMATION and sends moves to the selected one, which it updates
 * each fixed step while a group is set. LearnAllFormation must run before SetGroup, SetFormation
 * or the move calls. Those calls either use tacticalFormation or look keys up in allFormations,
 * which starts empty. The group is stored here so that SetFormation can hand it to whichever
 * formation becomes current.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one TacticalFormation per EFORMATION and drives the current one for the controller's
/// TacticalGroup.
/// </summary>
public class FormationComponent : MonoEnhance
{
    /// <summary>
    /// Empty until LearnAllFormation, so any lookup before then throws KeyNotFoundException.
    /// </summary>
    protected Dictionary<EFORMATION, TacticalFormation> allFormations = new Dictionary<EFORMATION, TacticalFormation>();
    protected TacticalGroup tacticalGroup;

    public AController Controller { get; private set; }
    public EFORMATION tfCurrent { get; protected set; }
    public TacticalFormation tacticalFormation { get; protected set; }

    public void AttachTo(AController thisCtl)
    {
        Controller = thisCtl;
    }
    public void DeattachFrom() { Controller = null; }
    /// <summary>
    /// Clearing tacticalGroup stops FixedUpdate from updating the formation until SetGroup runs
    /// again.
    /// </summary>
    public void Respawn()
    {
        if (null != tacticalFormation)
        {
            tacticalFormation.ResetTactical();
        }
        tacticalGroup = null;
        tfCurrent = EFORMATION.NORMAL;
    }

    public void LearnAllFormation()
    {
        allFormations = new Dictionary<EFORMATION, TacticalFormation>();
        // Each kind gets its own instance, so per-formation state is not shared; ARC and ARC2
        // differ only in TF_Arc's flag.
        allFormations[EFORMATION.NORMAL] = new TF_Normal();
        allFormations[EFORMATION.SCATTER] = new TF_Swarm();
        allFormations[EFORMATION.RIBBON] = new TF_Segment();
        allFormations[EFORMATION.SQUARE] = new TF_Square();
        allFormations[EFORMATION.WEDGE] = new TF_Wedge();
        allFormations[EFORMATION.V] = new TF_V();
        allFormations[EFORMATION.CIRCLE] = new TF_Circle();
        allFormations[EFORMATION.ARC] = new TF_Arc(true);
        allFormations[EFORMATION.ARC2] = new TF_Arc(false);
        allFormations[EFORMATION.GRID] = new TF_Grid();
        allFormations[EFORMATION.LEAPFROG] = new TF_Leapfrog();
        allFormations[EFORMATION.DIAMOND] = new TF_Diamond();
        allFormations[EFORMATION.TRIANGLE] = new TF_Triangle();
        allFormations[EFORMATION.GESTURE] = new TF_Gesture();
        // Selects the entry for tfCurrent, which is NORMAL unless SetFormation or Respawn changed
        // it.
        tacticalFormation = allFormations[tfCurrent];
    }

    public void SetGroup(TacticalGroup group)
    {
        tacticalGroup = group;
        tacticalFormation.SetGroup(group);
    }

    /// <summary>
    /// Unbinds the group from the old formation and binds it to the new one.
    /// </summary>
    public void SetFormation(EFORMATION fmt)
    {
        TacticalFormation next = allFormations[fmt];
        // tfCurrent is updated even when the formation object does not change.
        tfCurrent = fmt;
        // Reselecting the current kind keeps its state instead of resetting it.
        if (next == tacticalFormation)
        {
            return;
        }
        if (null != tacticalFormation)
        {
            // The old formation is reset before the swap so it keeps no leftover state if chosen
            // again.
            tacticalFormation.ResetTactical();
        }
        tacticalFormation = next;
        tacticalFormation.SetGroup(tacticalGroup);
    }

    public void MoveToDestination(Vector3 destination)
    {
        // The destination goes through the formation's FormationPosition, with 0 as the second
        // argument, before it is set.
        tacticalFormation.SetDestination(tacticalFormation.FormationPosition(destination, 0f));
    }

    public void ForceToPosition(Vector3 destination)
    {
        tacticalFormation.ForceToPosition(destination);
    }

    /// <summary>
    /// Lays the squad along the drawn points, which are relative to the destination.
    /// </summary>
    public void GestureToDestination(List<Vector3> points, Vector3 destination)
    {
        // If the current formation is not TF_Gesture, the points are ignored and only the
        // destination is set.
        TF_Gesture gesture = tacticalFormation as TF_Gesture;
        if (null != gesture)
        {
            gesture.SetPoints(points, points.Count);
        }
        tacticalFormation.SetDestination(destination);
    }

    void FixedUpdate()
    {
        if (null != tacticalFormation && null != tacticalGroup)
        {
            tacticalFormation.UpdateTactical();
        }
    }
}
