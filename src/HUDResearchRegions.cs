/*
 * Research card picker with three flip-card slots, driven by the bound player's research modifier.
 * An upgrade-level event unlocks the levels it covers, adds to a pending count and shows the
 * panel. Showing the panel refreshes each slot and flips the cards in. A click applies that
 * research, reshuffles the offers and flips all cards back. After the third flip-back, one pending
 * upgrade is consumed, and 0.4 s later the panel is shown again if any remain, otherwise hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HUDResearchRegions : MonoEnhance {
	[Serializable]
	public class HUDUpgrade {
		public TweenFlipCards TFC;
		public GameObject GO;
		public Button Btn;
		public Image Reverse;
		public Image Icon;
		public Image Locked;
		public Image MaskGray;
	}

	public HUDUpgrade[] hudList;

	/// <summary>
	/// Its AllUplvlMap gives the research id offered in each of the three slots, with -1 shown as a
	/// locked slot.
	/// </summary>
	protected TReasearch_Modifier currModifier;
	protected AIPlayer currPlayer;
	protected UpgradeComponent currUpgradeComp;
	protected ReasearchComponent currReasearchComp;
	/// <summary>
	/// Upgrade levels not yet spent on a pick; each finished pick lowers it by one.
	/// </summary>
	protected int UpgradeCount;
	/// <summary>
	/// Counts finished flip-back animations so the follow-up runs once, after all three cards are
	/// done.
	/// </summary>
	protected int ReverseCount;

	#region Mono
	// Use this for initialization
	public void Start () {
		// Bind onClick event to gameobject
		hudList[0].GO.GetComponent<Button>().onClick.AddListener(()=>{ OnClicked(hudList[0].GO); });
		// Listeners are wired for exactly three slots, so hudList needs at least three entries.
		hudList[1].GO.gameObject.GetComponent<Button>().onClick.AddListener(()=>{ OnClicked(hudList[1].GO); });
		hudList[2].GO.gameObject.GetComponent<Button>().onClick.AddListener(()=>{ OnClicked(hudList[2].GO); });
	}
	#endregion

	#region Public
	public void BindPlayer(AIPlayer newPlayer) {
		UpgradeCount=0;
		currPlayer=newPlayer;
		currUpgradeComp=currPlayer.UpgradeComp;
		currUpgradeComp.OnNotify_UpgradeLevel+=OnNotify_UpgradeLevel;
		currReasearchComp=currPlayer.ReasearchComp;
		currModifier=currReasearchComp.Modifier;
	}

	public void UnbindPlayer() {
		if (null!=currPlayer) {
			currModifier=null;
			currPlayer=null;
			UpgradeCount=0;
			currUpgradeComp.OnNotify_UpgradeLevel-=OnNotify_UpgradeLevel;
			currUpgradeComp=null;
			currReasearchComp=null;
		}
	}

	public void FixedUpdate () {
		// Unity calls FixedUpdate only while the object is active, so affordability is rechecked
		// only while the panel is shown.
		refreshResearch();
	}
	#endregion

	#region Private
	protected void refreshResearch() {
		if (null==currModifier) {
			return;
		}
		for (int i=0; i<3; i++) {
			int lvid=currModifier.AllUplvlMap[i];
			if (lvid!=-1) {
				TReasearch_TPropertys pp=Singleton<TReasearch_DataTable>.Instance.PropsTable[lvid];
				// Toggle push button
				if (!currPlayer.CanResearch(lvid, pp.UnitID, pp.UnitNums, pp.MakeUnitID)) {
					hudList[i].Btn.interactable=false;
					hudList[i].Icon.color=Color.gray;
				} else {
					hudList[i].Btn.interactable=true;
					hudList[i].Icon.color=Color.white;
				}
			}
		}//EndFor
	}

	protected void refreshView() {
		if (null==currModifier) {
			return;
		}
		for (int i=0; i<3; i++) {
			int lvid=currModifier.AllUplvlMap[i];
			if (lvid==-1) {
				// Push button
				hudList[i].Btn.interactable=false;
				// Locked mask
				hudList[i].Locked.gameObject.SetActive(true);
				hudList[i].MaskGray.gameObject.SetActive(true);
				// Icon
				hudList[i].Icon.gameObject.SetActive(false);
				// Name
				hudList[i].GO.name=string.Empty;
			} else {
				// Toggle push button
				hudList[i].Btn.interactable=true;
				hudList[i].Locked.gameObject.SetActive(false);
				hudList[i].MaskGray.gameObject.SetActive(false);
				// Icon
				hudList[i].Icon.gameObject.SetActive(true);
				hudList[i].Icon.color=Color.white;

				TReasearch_TPropertys all=Singleton<TReasearch_DataTable>.Instance.PropsTable[lvid];
				TReasearch_TPropertys curr=currModifier.AllProps[lvid];
				// Name
				if (hudList[i].GO.name != curr.ID.ToString()) {
					if (0 < curr.ICON.Length) {
						hudList[i].Icon.overrideSprite=Resources.Load<Sprite>("Icons/"+ curr.ICON);
					} else {
						hudList[i].Icon.overrideSprite=null;
					}
				}
				// Toggle push button
				if (!currPlayer.CanResearch(lvid, all.UnitID, all.UnitNums, all.MakeUnitID)) {
					hudList[i].Btn.interactable=false;
					hudList[i].Icon.color=Color.gray;
				}
			}
		}//EndFor
	}
	#endregion

	#region Toggle Method
	public void setShowOrNO(bool isShow) {
		if (isShow) {
			refreshView();
			for (int i=0; i<3; i++) {
				hudList[i].TFC.ResetPlay();
				hudList[i].TFC.PlayPositive();
			}
		}
		this.gameObject.SetActive(isShow);
	}
	#endregion

	#region Notify
	public void OnNotify_UpgradeLevel(AController thisCtl, int oldValue, int newValue) {
		if (null==currPlayer || null==currModifier) {
			return;
		}

		// Both ends are unlocked: going from level 3 to 5 unlocks 3, 4 and 5 but adds 2 to
		// UpgradeCount.
		for (int lvl=oldValue; lvl <= newValue; lvl++) {
			currModifier.UnlockUseLevel(lvl);
		}
		UpgradeCount+= (newValue - oldValue);
		setShowOrNO(true);
	}
	#endregion

	#region Events
	public void OnClicked(GameObject sender) {
		if (null==currModifier) {
			return;
		}
		int index=-1;
		int lvid=-1;
		for (int i=0; i<3; i++) {
			if (sender==hudList[i].GO) {
				index=i;
				lvid=currModifier.AllUplvlMap[i];
				break;
			}
		}
		// Clicks from unknown senders and on locked slots are ignored.
		if (0>index || 0>lvid) {
			return;
		}
		TReasearch_TPropertys oldProp=currModifier.AllProps[lvid];
		// The pick is removed and the offers reshuffled for the player's level before the research
		// is applied with costs from the shared table.
		currModifier.TryRemove(index, lvid);
		currModifier.ApplyShuffle(currPlayer.CurrentLevel);
		TReasearch_TPropertys currProp=Singleton<TReasearch_DataTable>.Instance.PropsTable[lvid];
		currPlayer.DoResearch(lvid, currProp.UnitID, currProp.UnitNums, currProp.MakeUnitID, currProp.MakeUnitNums);
		Singleton<GameAnalyticsReport>.Instance.doReport_ReasearchTree(currPlayer.CurrentLevel, currProp.Name);
		
		ReverseCount=0;
		for (int i=0; i<3; i++) {
			hudList[i].TFC.PlayReverse(new EventDelegate(ReverseEventDelegate));
		}
	}

	private void ReverseEventDelegate() {
		ReverseCount++;
		// Only the third callback acts, once per click; the next show or hide is deferred through
		// doDelayAction.
		if (3==ReverseCount) {
			ReverseCount=0;
			UpgradeCount--;
			StartCoroutine(doDelayAction(0.4f, ()=>{
				setShowOrNO(0<UpgradeCount);
			}));
		}
	}
	#endregion
}
