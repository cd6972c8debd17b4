/*
 * Formation picker with a fixed row of MAX_FORMATIONS entries. The chosen entry gets a green
 * background and its second icon, while the others go back to white. BindPlayer highlights and
 * reapplies the player's current formation. OnClicked highlights the clicked entry and applies its
 * formation, and after UnbindPlayer clicks are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HUDFormationRegions : MonoBehaviour {
	[Serializable]
	public class HUDFormation {
		public GameObject GO;
		public Image Icon;
		public Image Bg;
		public Image Icon2;
		public EFORMATION Fmt;
	}

	/// <summary>
	/// Both loops index entries 0 to MAX_FORMATIONS-1, so every slot must be filled in the
	/// inspector.
	/// </summary>
	public HUDFormation[] hudList=new HUDFormation[GlobalConst.MAX_FORMATIONS];

	protected AIPlayer currPlayer;

	/// <summary>
	/// Binds the player.
	/// </summary>
	/// <param name="newPlayer">New player.</param>
	public void BindPlayer(AIPlayer newPlayer) {
		currPlayer=newPlayer;
		doSelectFormation(currPlayer.FormationComp.tfCurrent);
	}

	/// <summary>
	/// Unbinds the player.
	/// </summary>
	public void UnbindPlayer() {
		if (null!=currPlayer) {
			currPlayer=null;
		}
	}

	protected void doSelectFormation(EFORMATION ef) {
		for (int i=0; i<GlobalConst.MAX_FORMATIONS; i++) {
			if (ef==hudList[i].Fmt) {
				hudList[i].Bg.color=new Color32(0, 255, 0, 196);
				hudList[i].Icon2.enabled=true;
				currPlayer.SetFormation(hudList[i].Fmt, true);
			} else {
				hudList[i].Bg.color=Color.white;
				hudList[i].Icon2.enabled=false;
			}
		}
	}

	public void OnClicked(GameObject sender) {
		if (null==currPlayer) {
			return;
		}
		for (int i=0; i<GlobalConst.MAX_FORMATIONS; i++) {
			if (sender==hudList[i].GO) {
				hudList[i].Bg.color=new Color32(0, 255, 0, 196);
				hudList[i].Icon2.enabled=true;
				currPlayer.SetFormation(hudList[i].Fmt, true);
			} else {
				hudList[i].Bg.color=Color.white;
				hudList[i].Icon2.enabled=false;
			}
		}
	}
}
