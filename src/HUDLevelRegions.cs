/*
 * Shows the bound player's level, experience progress and troop count against the research limit.
 * BindPlayer subscribes to the upgrade component's experience and level events and calls both
 * handlers once, so the HUD is filled right away. The troop text is polled in FixedUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDLevelRegions : MonoBehaviour {
	[SerializeField]
	protected Slider exprBar=null;
	[SerializeField]
	protected Text lvlText=null;
	[SerializeField]
	protected Text limitText=null;

	protected AIPlayer currPlayer;
	protected UpgradeComponent currUpgradeComp;
	protected ReasearchComponent currReasearchComp;

	#region Public
	public void BindPlayer(AIPlayer newPlayer) {
		currPlayer=newPlayer;
		currUpgradeComp=currPlayer.UpgradeComp;
		currReasearchComp=currPlayer.ReasearchComp;
		currUpgradeComp.OnNotify_ExpersChanged+=OnNotify_ExpersChanged;
		currUpgradeComp.OnNotify_LevelUpdate+=OnNotify_LevelUpdate;
		OnNotify_ExpersChanged(currPlayer, currUpgradeComp.CurrentExper, currUpgradeComp.NeedExper);
		OnNotify_LevelUpdate(currPlayer, currUpgradeComp.CurrentLevel);
	}

	public void UnbindPlayer() {
		if (null!=currPlayer) {
			currUpgradeComp.OnNotify_ExpersChanged-=OnNotify_ExpersChanged;
			currUpgradeComp.OnNotify_LevelUpdate-=OnNotify_LevelUpdate;
			currPlayer=null;
		}
	}

	public void FixedUpdate() {
		if (null!=currPlayer) {
			string currStr=currPlayer.TeamAgentCount +" / "+ currReasearchComp.TroopsUpperLimit;
			limitText.text=currStr;
		}
	}
	#endregion

	#region Private
	protected void OnNotify_ExpersChanged(AController thisCtl, int Value, int MaxValue) {
		if (null!=currPlayer && null!=exprBar) {
			// The bar works in fractions: its max is fixed at 1 and its value is current
			// experience over needed experience. For example, 30 of 120 gives 0.25.
			exprBar.maxValue=1;
			exprBar.value=(float)Value / (float)MaxValue;
		}
	}

	protected void OnNotify_LevelUpdate(AController thisCtl, int Value) {
		if (null!=currPlayer && null!=lvlText) {
			lvlText.text="LV: "+ Value;
		}
	}
	#endregion
}
