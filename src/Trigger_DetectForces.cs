/*
 * Tracks which teams' live heroes stand inside this trigger and turns that into a capture state,
 * shown on two sliders. Entry, exit and hero death update EnterHeros and the per-team counts in
 * InfoForces. doValidationForce then chooses by how many teams are present: one occupies, none
 * loses, more than one conflicts. Each transition stops any running coroutine and starts one that
 * animates the sliders, then commits TeamID and raises the matching event. CurrTeamID is the team
 * a transition is heading for, and TeamID is the last committed owner, -1 for none.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Trigger_DetectForces : MonoEnhance 
{
    public enum ESTATE
    {
        LOST,       // 喪失状態
        LOSTING,    // 喪失中
        OCCUPY,     // 占領中
        OCCUPIED,   // 占領状態
        CONFLICTING,// 取り合い中
    }

    public delegate void ENotify_ByOccupied(AIController aiCtl);
    public delegate void ENotify_LostOccupied();
    public event ENotify_ByOccupied     OnNotify_ByOccupied;
    public event ENotify_LostOccupied   OnNotify_LostOccupied;
    public event ENotify_LostOccupied   OnNotify_Conflicting;

    /// <summary>
    /// Starts as LOST, the enum's first value, since nothing sets it before the first validation.
    /// </summary>
    protected ESTATE CurrState;
    [SerializeField] protected      Slider         Influence0;
    [SerializeField] protected      Slider         Influence1;
    [SerializeField] protected      Image          InfluenceImage0;
    [SerializeField] protected      Image          InfluenceImage1;
    protected bool                                 HasInfluence;
    public List<ASoldier>                          EnterHeros;
    protected Dictionary<int, int>                 InfoForces;
    protected int                                  TeamID = -1;
    protected int                                  CurrTeamID = -1;

    /// <summary>
    /// When false, an OCCUPIED point stays with its owner after everyone leaves; a capture still in
    /// progress (OCCUPY) is rolled back either way.
    /// </summary>
    public bool EnableLost = true;

    private void Awake()
    {
        EnterHeros = new List<ASoldier>();
        InfoForces = new Dictionary<int, int>();
    }

    // Callback.
    private void OnTriggerEnter(Collider collider)
    {
        ASoldier sldr = collider.GetComponent<ASoldier>();
        // Only live heroes count on entering, while exit also accepts dead ones so they can still
        // be removed.
        if (null != sldr && sldr.IsAlive && sldr.IsHero)
        {
            doEnterAgent(sldr);
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        ASoldier sldr = collider.GetComponent<ASoldier>();
        if (null != sldr && sldr.IsHero)
        {
            doExitAgent(sldr);
        }
    }

    // Member Methods.
    protected void doEnterAgent(ASoldier agent)
    {
        if (null != agent && agent.IsAlive && agent.IsHero)
        {
            int cacheID = agent.TeamID;
            int cacheCC = 0;
            // Adds the team with a count of 0 so the increment below has a key to update.
            if (!InfoForces.TryGetValue(cacheID, out cacheCC))
            {
                InfoForces.Add(cacheID, cacheCC);
            }

            // The membership check keeps a hero counted once even if it enters twice; validation
            // still runs either way.
            if (false == EnterHeros.Contains(agent))
            {
                // Rebuilds the death callback with this handler placed before the existing ones,
                // so it is called first, then stores the combined delegate back on the agent.
                ATargetable.ENotify_TargetEvent handler = new ATargetable.ENotify_TargetEvent(onNotifyAgentDied);
                handler += agent.OnNotify_TargetDied;
                agent.OnNotify_TargetDied = handler;

                EnterHeros.Add(agent);
                InfoForces[cacheID] += 1;
            }

            doValidationForce();
        }
    }
    protected void doExitAgent(ASoldier agent)
    {
        if (null != agent)
        {
            int cacheID = agent.TeamID;
            int cacheCC = 0;
            if (true == EnterHeros.Contains(agent))
            {
                agent.OnNotify_TargetDied -= onNotifyAgentDied;
                EnterHeros.Remove(agent);

                // The team's entry is dropped and the state re-checked only when its count reaches
                // 0: with two heroes of team 2 inside, one leaving leaves a count of 1 and no
                // re-check.
                if( InfoForces.TryGetValue(cacheID, out cacheCC) )
                {
                    InfoForces[cacheID] -= 1;
                }
                if (0 >= InfoForces[cacheID])
                {
                    InfoForces.Remove(cacheID);
                    doValidationForce();
                }
            }
        }
    }

    protected void onNotifyAgentDied(ATargetable thisTarget, ATargetable thisKiller)
    {
        ASoldier agent = thisTarget as ASoldier;
        if (null != agent)
        {
            doExitAgent(agent);
        }
    }

    protected void doValidationForce()
    {
        int tc = InfoForces.Keys.Count;
        if (tc == 1)
        {
            doValidation_Occupied();
        }
        else if (tc == 0)
        {
            doValidation_AllLost();
        }
        else
        {
            doValidation_Conflicting();
        }
    }

    protected void doValidation_AllLost()
    {
        // Only OCCUPIED (if EnableLost) and OCCUPY fall back to LOSTING; LOST, LOSTING and
        // CONFLICTING are left as they are when the last team leaves.
        if (CurrState == ESTATE.OCCUPIED && EnableLost) {
            CurrState = ESTATE.LOSTING;
            CurrTeamID = -1;

            StopAllCoroutines();
            StartCoroutine(doForce_Occupy2Lost());
        }
        else if (CurrState == ESTATE.OCCUPY) {
            CurrState = ESTATE.LOSTING;
            CurrTeamID = -1;

            StopAllCoroutines();
            StartCoroutine(doForce_Occupy2Lost());
        }
    }
    
    /// <summary>
    /// Uses the first hero's controller; with exactly one team counted, every listed hero was
    /// counted under that team.
    /// </summary>
    protected AIController getOccupiedForce()
    {
        int tc = InfoForces.Keys.Count;
        if (0 < EnterHeros.Count)
        {
            AAgent agent = EnterHeros[0];
            return agent.Controller;
        }
        return null;
    }
    protected void doValidation_Occupied()
    {
        AIController aiCtl = getOccupiedForce();
        if (null == aiCtl)
            return;

        if (CurrState == ESTATE.OCCUPY || CurrState == ESTATE.OCCUPIED)
        {
            // If the point is already heading for or held by this team, nothing restarts, so a
            // running capture keeps its progress.
            if (CurrTeamID != aiCtl.TeamID)
            {
                CurrState = ESTATE.OCCUPY;
                CurrTeamID = aiCtl.TeamID;

                StopAllCoroutines();
                StartCoroutine(doForce_Lost2Occupy(aiCtl, aiCtl.TeamID, aiCtl.TeamColor));
            }
        }
        else if (CurrState == ESTATE.LOST)
        {
            CurrState = ESTATE.OCCUPY;
            CurrTeamID = aiCtl.TeamID;

            StopAllCoroutines();
            StartCoroutine(doForce_Lost2Occupy(aiCtl, aiCtl.TeamID, aiCtl.TeamColor));
        }
        else if (CurrState == ESTATE.LOSTING)
        {
            CurrState = ESTATE.OCCUPY;
            CurrTeamID = aiCtl.TeamID;

            StopAllCoroutines();
            StartCoroutine(doForce_Losting2Occupy(aiCtl, aiCtl.TeamID, aiCtl.TeamColor));
        }
        else if (CurrState == ESTATE.CONFLICTING)
        {
            CurrState = ESTATE.OCCUPY;
            StopAllCoroutines();
            // A handover runs when the point had an owner, that owner was the team held before the
            // conflict, and a different team is now alone: team 1 owns, team 2 arrives, team 1
            // leaves, so team 2 fills from 0. Otherwise, including the owner winning back, the
            // fill resumes where the conflict froze it.
            if ( -1 != TeamID  &&
                 TeamID == CurrTeamID &&
                 CurrTeamID != aiCtl.TeamID) {
                 CurrTeamID = aiCtl.TeamID;
                 StartCoroutine(doForce_Occupy2Occupy(aiCtl, aiCtl.TeamID, aiCtl.TeamColor));
            } else {
                 CurrTeamID = aiCtl.TeamID;
                 StartCoroutine(doForce_Losting2Occupy(aiCtl, aiCtl.TeamID, aiCtl.TeamColor));
            }
        }
    }

    protected void doValidation_Conflicting()
    {
        if (CurrState != ESTATE.CONFLICTING)
        {
            // Entering conflict stops the running animation, leaving the sliders frozen, points
            // CurrTeamID back at the committed owner, and raises OnNotify_Conflicting once per
            // entry into the state.
            CurrState = ESTATE.CONFLICTING;
            CurrTeamID = TeamID;

            StopAllCoroutines();

            if (null != OnNotify_Conflicting) { OnNotify_Conflicting(); }
        }
    }

    protected IEnumerator doForce_Lost2Occupy(AIController aiCtl, int tID, Color tCR)
    {
        Influence1.value = 0f;
        Influence1.maxValue = 1f;
        InfluenceImage1.color = tCR;
        // Fills slider 1 from 0 by 0.05 every 0.11 seconds, about 20 steps or 2.2 seconds; the
        // fill is skipped when tID already owns the point.
        while (TeamID != tID && Influence1.value < Influence1.maxValue)
        {
            Influence1.value += 0.05f;
            yield return new WaitForSeconds(0.11f);
        }
        Influence0.value = 1f;
        Influence0.maxValue = 1f;
        InfluenceImage0.color = tCR;

        // Commits whichever team CurrTeamID names now, which matches tID because every change of
        // target stops this coroutine first.
        TeamID = CurrTeamID;
        CurrState = ESTATE.OCCUPIED;

        if (null != OnNotify_ByOccupied) { OnNotify_ByOccupied(aiCtl); }
    }
    protected IEnumerator doForce_Losting2Occupy(AIController aiCtl, int tID, Color tCR)
    {
        Influence1.maxValue = 1f;
        // If the bar is partly filled in another team's colour, blends it to the new colour in 4
        // steps of 0.05 seconds, then fades slider 0 to grey the same way.
        if (0f < Influence1.value && InfluenceImage1.color != tCR)
        {
            float lerpFactor = 0f;
            Color backColor = InfluenceImage1.color;
            do
            {
                lerpFactor += 0.25f;
                InfluenceImage1.color = Color.Lerp(backColor, tCR, lerpFactor);
                yield return new WaitForSeconds(0.05f);
            } while (lerpFactor < 1f);
        }
        Influence0.maxValue = 1f;
        if (InfluenceImage0.color != Color.gray)
        {
            float lerpFactor = 0f;
            Color backColor = InfluenceImage0.color;
            do
            {
                lerpFactor += 0.25f;
                InfluenceImage0.color = Color.Lerp(backColor, Color.gray, lerpFactor);
                yield return new WaitForSeconds(0.05f);
            } while (lerpFactor < 1f);
        }

        // Continues from the current fill: from 0.5, about 10 steps or 1.1 seconds.
        while (Influence1.value < Influence1.maxValue)
        {
            Influence1.value += 0.05f;
            yield return new WaitForSeconds(0.11f);
        }
        Influence0.value = 1f;
        InfluenceImage0.color = tCR;

        TeamID = CurrTeamID;
        CurrState = ESTATE.OCCUPIED;

        if (null != OnNotify_ByOccupied) { OnNotify_ByOccupied(aiCtl); }

    }

    protected IEnumerator doForce_Occupy2Lost()
    {
        Influence0.value = 1f;
        Influence0.maxValue = 1f;
        // Fades the owner bar to grey, then drains slider 1 by 0.05 every 0.11 seconds; TeamID is
        // committed as -1 because CurrTeamID was cleared before this started.
        if (InfluenceImage0.color != Color.gray)
        {
            float lerpFactor = 0f;
            Color backColor = InfluenceImage0.color;
            do
            {
                lerpFactor += 0.25f;
                InfluenceImage0.color = Color.Lerp(backColor, Color.gray, lerpFactor);
                yield return new WaitForSeconds(0.05f);
            } while (lerpFactor < 1f);
        }
        Influence1.maxValue = 1f;
        while (Influence1.value > 0f)
        {
            Influence1.value -= 0.05f;
            yield return new WaitForSeconds(0.11f);
        }

        TeamID = CurrTeamID;
        CurrState = ESTATE.LOST;

        if (null != OnNotify_LostOccupied) { OnNotify_LostOccupied(); }
    }
    protected IEnumerator doForce_Occupy2Occupy(AIController aiCtl, int tID, Color tCR)
    {
        // Works like the lost-to-occupy fill, but always fills from 0 without the owner check.
        Influence1.value = 0f;
        Influence1.maxValue = 1f;
        InfluenceImage1.color = tCR;
        while ( Influence1.value < Influence1.maxValue)
        {
            Influence1.value += 0.05f;
            yield return new WaitForSeconds(0.11f);
        }
        Influence0.value = 1f;
        Influence0.maxValue = 1f;
        InfluenceImage0.color = tCR;

        TeamID = CurrTeamID;
        CurrState = ESTATE.OCCUPIED;

        if (null != OnNotify_ByOccupied) { OnNotify_ByOccupied(aiCtl); }

    }

}
