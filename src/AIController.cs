	using UnityEngine;
	using System.Collections.Generic;

	/// <summary>
	/// Team controller that owns one TacticalGroup of agents, spawns them on respawn and steers
	/// them through the formation component.
	/// </summary>
	public class AIController : AController {
		[SerializeField] protected bool isAINeutral;
		public bool IsNeutralControll { get { return isAINeutral; } }

		public ScoreComponent ScoreComp { get; protected set; }
		public UpgradeComponent UpgradeComp { get; protected set; }
		public ReasearchComponent ReasearchComp { get; protected set; }
		public FormationComponent FormationComp { get; protected set; }

		public int CurrentLevel { get { return UpgradeComp.CurrentLevel; } }
		protected bool bCtrlAMode;
		public bool IsModeCtrlA { get { return bCtrlAMode; } }

		[SerializeField] protected bool bShouldCapture;
		public int TeamID { get; set; }

		public Color TeamColor { get; set; }

		protected TacticalGroup tacticalTeam;
		public TacticalGroup TeamGroup { get { return tacticalTeam; } }
		/// <summary>
		/// Zero before the first respawn, when no tactical group exists yet.
		/// </summary>
		public int TeamAgentCount { get { return (tacticalTeam != null) ? tacticalTeam.AgentCount : 0; } }

		protected AAgent tacticalHero;
		protected TimerRegulator rtGoal;

		[SerializeField] protected int Time_CheckGoal = 1;
		[SerializeField] protected int[] initializeUnits;
		[SerializeField] protected int initializeHeroID = -1;
		[SerializeField] protected EFORMATION initializeFMT;

		public List<DroppedPickup_TombStone> AllTS_Self;
		public List<DroppedPickup_TombStone> AllTS_Other;

		public bool IsUpperLimit_Level { get { return UpgradeComp.IsUpperLimit; } }
		/// <summary>
		/// True once the team reaches the research troop cap; recruiting, capturing and reviving
		/// all stop here.
		/// </summary>
		public bool IsUpperLimit_Troops { get { return (TeamAgentCount >= ReasearchComp.TroopsUpperLimit); } }

		public override void Awake() {
			base.Awake();

			ScoreComp = GetComponent<ScoreComponent>();
			UpgradeComp = GetComponent<UpgradeComponent>();
			FormationComp = GetComponent<FormationComponent>();
			ReasearchComp = GetComponent<ReasearchComponent>();

			TeamID = -1;
			TeamColor = Color.black;
			rtGoal = new TimerRegulator(Time_CheckGoal);

			AllTS_Self = new List<DroppedPickup_TombStone>();
			AllTS_Other = new List<DroppedPickup_TombStone>();
		}

		/// <summary>
		/// Runs only while the AI is not paused; goal checks are throttled by rtGoal, leader
		/// tracking runs every fixed step.
		/// </summary>
		public virtual void FixedUpdate() {
			if (!IsPauseAI) {
				doCheckTeamGoal();
				doCheckTeamLeader();
			}
		}

		//////////////////////////////////////////////////////////////////////////
		//////////////////////////////////////////////////////////////////////////
		public override void Respawn() {
			// Respawn proceeds only while paused, and Despawned only while not paused, so each
			// runs once per life cycle.
			if (IsPauseAI) {
				base.Respawn();


				AllTS_Self = new List<DroppedPickup_TombStone>();
				AllTS_Other = new List<DroppedPickup_TombStone>();

				if (null != ScoreComp) {
					ScoreComp.AttachTo(this);
					ScoreComp.Respawn();

					if (IsLocalControll) {
						ScoreComp.ReadBestScore();
					}
				}

				UpgradeComp.AttachTo(this);
				UpgradeComp.Respawn();

				UpgradeComp.MaxLevel = 250;

				FormationComp.AttachTo(this);
				FormationComp.Respawn();
				ReasearchComp.AttachTo(this);
				ReasearchComp.Respawn();
				// Subscribed on every respawn and removed in Despawned; skipping the removal would
				// double the level handlers.
				UpgradeComp.OnNotify_UpgradeLevel += NotifyUpgradeLevel;

				rtGoal.Reset();

				// controller state must be respawn here
				// tactics group must be first created
				respawnTacticalGroup();
				// The formation reads tacticalTeam, so the group must exist before this call.
				respawnTacticalFormation();
			}
		} // respawn

		public override void Despawned() {
			if (!IsPauseAI) {
				base.Despawned();

				ReasearchComp.DeattachFrom();
				FormationComp.DeattachFrom();
				// Unsubscribe before detaching so no level notification reaches a detached
				// controller.
				UpgradeComp.OnNotify_UpgradeLevel -= NotifyUpgradeLevel;
				UpgradeComp.DeattachFrom();
				if (null != ScoreComp) {
					ScoreComp.DeattachFrom();
				}
			}
		} // despawned

		//////////////////////////////////////////////////////////////////////////
		//////////////////////////////////////////////////////////////////////////
		// tactics related
		public void SetCtrlAMode(bool isEnable) {
			bCtrlAMode = isEnable;
		}

		public void SetFormation(EFORMATION eFMT, bool needMove = true) {
			FormationComp.SetFormation(eFMT);
			if (needMove) {
				MoveToDestination(Location);
			}
		}

		public void ForceToPosition(Vector3 destination) {
			if (null != FormationComp) {
				FormationComp.ForceToPosition(destination);
			}
		}

		public void MoveToDestination(Vector3 destination) {
			if (null != FormationComp) {
				// reset ctrl mode
				SetCtrlAMode(false);
				FormationComp.MoveToDestination(destination);
			}
		}

		public void AttackToDestination(Vector3 destination) {
			MoveToDestination(destination);
			SetCtrlAMode(true);
		}

		public void GestureToDestination(List<Vector3> points, Vector3 destination) {
			if (null != FormationComp) {
				// reset ctrl mode
				SetCtrlAMode(true);
				FormationComp.GestureToDestination(points, destination);
			}
		}

		/// <summary>
		/// Sum of TeamRating over all members, alive or not; zero with no group.
		/// </summary>
		public int GetFightStrength() {
			if (tacticalTeam != null) {
				int teamCount = tacticalTeam.TeamAgents.Count;
				int fightStrength = 0;
				for (int i = 0; i < teamCount; ++i) {
					TacticalAgent tacticalMember = tacticalTeam.TeamAgents[i];
					fightStrength += tacticalMember.TeamRating;
				}
				return fightStrength;
			}

			return 0;
		}

		protected void doCheckTeamGoal() {
			if (!rtGoal.IsReady()) {
				return;
			}

			if (tacticalTeam != null) {
				int teamCount = tacticalTeam.TeamAgents.Count;
				for (int i = 0; i < teamCount; ++i) {
					TacticalAgent tacticalMember = tacticalTeam.TeamAgents[i];
					AAgent teamAgent = tacticalMember.Instigator as AAgent;
					if (null != teamAgent && teamAgent.IsAlive) {
						// The member index is passed so each agent can pick its own goal slot.
						teamAgent.CheckTargetAndGoal(i, bCtrlAMode);
					}
				}
			}
		} // do check team goal

		protected virtual void doCheckTeamLeader() {
			if (tacticalTeam != null && 0 < TeamAgentCount) {
				// team leader had changed from tactics system
				if(null != tacticalHero){
					// The controller's Location follows the hero, or the group centre when there
					// is no hero.
					Location = tacticalHero.Location;
				}else{
					Location = tacticalTeam.CenterPosition();
				}
			}
		} // do check team leader

		/// <summary>
		/// Moves the leader flag from the old soldier to the new one; agents that are not ASoldier
		/// are ignored.
		/// </summary>
		protected void OnNotify_ChangedLeader(TacticalAgent oldAgent, TacticalAgent newAgent) {
			// 리더가 바뀜!!!
			if(oldAgent != newAgent){

				// 이전 리더에 대한 처리
				if(null != oldAgent){
					ASoldier oldSoldier = oldAgent.Instigator as ASoldier;
					if(null != oldSoldier){
						oldSoldier.SetLeader(false);
					}
				}

				// 새로운 리더에 대한 처리
				if(null != newAgent){
					ASoldier newSoldier = newAgent.Instigator as ASoldier;
					if(null != newSoldier){
						newSoldier.SetLeader(true);
					}
				}
			}

		} // notify team leader changed

		protected virtual void respawnTacticalGroup() {
			Vector3 groupPos = Location;

			// create a tactical group for the team
			tacticalTeam = new TacticalGroup(TeamID);
			tacticalHero = null;

			// hero agent spawn
			if (0 <= initializeHeroID) {
				tacticalHero = spawnHero(initializeHeroID, groupPos);
			}

			int initCounts = initializeUnits.Length;
			if (0 < initCounts) {
				// Centres the unit row on the group position, spaced 0.6 apart; e.g. 5 units shift
				// by 2 * 0.6 = 1.2 and then step by 0.6 each.
				groupPos -= (Vector3.left * (initCounts / 2) * 0.6f);
				for (int i = 0; i < initCounts; ++i) {
					Vector3 offset = Vector3.left * i * 0.6f;
					int avatarID = initializeUnits[i];
					AAgent teamAgent = spawnAgent(avatarID, groupPos + offset);
				}
			}

			// Subscribed before the leader is set, so the first leader choice also raises the
			// leader flag.
			tacticalTeam.OnNotify_ChangedLeader += OnNotify_ChangedLeader;

			// calculate the team leader
			if(null == tacticalHero){
				tacticalTeam.CalcTeamLeader();
			}else{
				// set up team leader
				tacticalTeam.SetLeaderAgent(tacticalHero.transform);
			}
		} // respawn tactical group

		protected virtual void respawnTacticalFormation() {
			SetCtrlAMode(false);

			FormationComp.LearnAllFormation();
			FormationComp.SetGroup(tacticalTeam);
			SetFormation(initializeFMT, true);
			ForceToPosition(Location);
		}

		// spawn hero agent
		protected AAgent spawnHero(int unitID, Vector3 uPos) {
			AAgent aAgent = MonoSingleton<FactoryPawns>.Instance.CreateHerosByID(unitID, uPos, Rotation) as AAgent;
			if (null != aAgent) {
				TacticalAgent tacticalMember = tacticalTeam.AddAgent(aAgent.transform);
				// Added to the group before possession, so the agent is bound to its tactical
				// member on its own respawn.
				aAgent.PossessedBy(this, tacticalMember);
				aAgent.Respawn();
				aAgent.IsHero = true;
			}
			return aAgent;
		}

		// spawn normal agent
		protected AAgent spawnAgent(int unitID, Vector3 uPos) {
			AAgent aAgent = MonoSingleton<FactoryPawns>.Instance.CreatePawnByID(unitID, uPos, Rotation) as AAgent;
			if (null != aAgent) {
				TacticalAgent tacticalMember = tacticalTeam.AddAgent(aAgent.transform);
				aAgent.PossessedBy(this, tacticalMember);
				aAgent.Respawn();
			}
			return aAgent;
		}


		//////////////////////////////////////////////////////////////////////////
		//////////////////////////////////////////////////////////////////////////
		// 영웅, 기지가 제거되면 상대 팀의 승리
		//////////////////////////////////////////////////////////////////////////
		// The teams agent dead, the comference to heroes, soldies
		public void NotifyAgentDied(ATargetable thisTarget, ATargetable thisKiller) {
			AAgent aThis = thisTarget as AAgent;
			if (null != aThis) {
				// Read before RemoveAgent so the hero test uses the agent's state at death.
				bool isHeroDied = (aThis == tacticalHero) && aThis.IsHero;
				tacticalTeam.RemoveAgent(aThis.transform);

				AAgent aKiller = thisKiller as AAgent;
				// The killer is rewarded while the victim still has its controller, whose level
				// scales a hero's drop.
				if (null != aKiller && null != aKiller.Controller) {
					aKiller.Controller.NotifyKilledAgent(aKiller, aThis);
				}
				doAgent_Died(aThis, aKiller);

				// A normal team loses when its hero dies; a neutral team loses only when no
				// members remain.
				if ((!IsNeutralControll && isHeroDied) || (IsNeutralControll && 0 >= TeamAgentCount)) {
					if (isHeroDied) {
						// kill all members when then hero die
						GameObject killerObject = (null != aKiller) ? aKiller.gameObject : null;
						// Each forced kill comes back through NotifyAgentDied and removes the
						// agent, which is what ends the loop in doAgent_KillAll.
						doAgent_KillAll(killerObject);
					}
					Messenger<AIController, AIController>.Broadcast(MessageTypes.PlayerDie, this, (null != aKiller) ? aKiller.Controller : null);
				}
			}
		}

		// Team Agent Attacked
		protected virtual void doAgent_TakeDamage(AAgent aAgent, AAgent aDamager, int dmgAmount, Vector3 hitLoc, Vector3 hitMomentum) {
		} // do team member taked damage

		// Member Taken damage
		public void NotifyAgentTakeDamage(ATargetable thisTarget, ATargetable thisDamager, int dmgAmount, Vector3 hitLoc, Vector3 hitMomentum) {
			AAgent aThis = thisTarget as AAgent;
			AAgent aDamager = thisDamager as AAgent;
			if (null != aThis) {
				doAgent_TakeDamage(aThis, aDamager, dmgAmount, hitLoc, hitMomentum);
			}
		}

		// notify our team, my team member died
		public void NotifyKilledAgent(AAgent thisKiller, AAgent thisKilled) {
			// A hero's drop is multiplied by its owner's level; e.g. 4 drop at level 3 gives 12,
			// and with a 0.5 research bonus 18.
			float getExprs = thisKilled.DropExprs;
			if (thisKilled.IsHero && (null != thisKilled.Controller)) {
				getExprs *= thisKilled.Controller.CurrentLevel;
			}

			// 연구효과에 따라서 보상 경험치를 증가 시킨다
			getExprs *= (1 + ReasearchComp.ExperGainUP);

			Notify_AddExprs(getExprs);
		} // 적 유닛을 죽이면 경험치를 나에게 분배하는것이 아니라 해당 팀에게 분배한다

		protected virtual void Notify_AddExprs(float expr) {
			UpgradeComp.AddExprs(expr);

			if (null != ScoreComp) {
				// Score is ten times the experience, rounded up; e.g. 1.25 experience gives 13
				// points.
				ScoreComp.AddScore(Mathf.CeilToInt(expr * 10.0f));
			}
		} // notify team get experence


		protected void NotifyUpgradeLevel(AController thisCtl, int oldValue, int newValue) {
			if (null == ReasearchComp || ReasearchComp.Modifier == null) {
				return;
			}

			// 로컬에서 레벨이 증가될 때마다
			if (IsLocalControll) {
				// 로컬은 5레벨 마다 연구 한다
				if ((oldValue / 5) < (newValue / 5)) {
					DoResearch(5, -1, 0, -1);
				}
			}

			// 서버에서 레벨이 증가될 때마다 업그레이드 및 연구 조건에 영향을 미치게 한다
			if (!IsLocalControll) {
				// Both ends are inclusive, so oldValue is unlocked again.
				for (int i = oldValue; i <= newValue; ++i) {
					ReasearchComp.Modifier.UnlockUseLevel(i);
				}
			}
		} // notify upgrade level

		/// <summary>
		/// Can the add research.
		/// </summary>
		/// <returns><c>true</c>, if add research was caned, <c>false</c> otherwise.</returns>
		/// <param name="ID">Identifier.</param>
		/// <param name="unitID">Unit I.</param>
		/// <param name="unitNums">Unit nums.</param>
		/// <param name="makeUnitID">Make unit I.</param>
		public bool CanResearch(int ID, int unitID = -1, int unitNums = 0, int makeUnitID = -1) {
			// Only conversions, with a source unit and a made unit, need enough source units;
			// other research is always allowed.
			if (-1 < unitID && 0 < makeUnitID) {
				return unitNums <= tacticalTeam.GetAgentCount(unitID);
			}
			return true;
		}

		/// <summary>
		/// Add the research.
		/// </summary>
		/// <param name="ID">Identifier.</param>
		/// <param name="unitID">Unit I.</param>
		/// <param name="unitNums">Unit nums.</param>
		/// <param name="makeUnitID">Make unit I.</param>
		/// <param name="makeUnitNums">Make unit nums.</param>
		public void DoResearch(int ID, int unitID = -1, int unitNums = 0, int makeUnitID = -1, int makeUnitNums = 0) {
			EREASEARCH_UPGRADE eUpgrade = (EREASEARCH_UPGRADE)ID;

			// A conversion removes unitNums of unitID and spawns makeUnitNums of makeUnitID; any
			// other call applies the upgrade enum.
			if (-1 < unitID && 0 < makeUnitID) {

				// change the research
				if (unitNums <= tacticalTeam.GetAgentCount(unitID)) {

					// kill all units
					doAgent_KillCount(unitID, unitNums);

					// make new units
					for (int i = 0; i < makeUnitNums; ++i) {
						Vector3 uPos = FormationComp.tacticalFormation.SpawnPosition(0.0f);
						uPos.y = Location.y;
						spawnAgent(makeUnitID, uPos);
					}
				}
			} else {
				ReasearchComp.ModifyReasearch(eUpgrade);
			}
		} // add the research



		//////////////////////////////////////////////////////////////////////////
		// 군사추모 (AddSoldier)
		// 군인 등록 (Recruit Soldier)
		// 군인 구출 (Capature Soldier)
		// 군인 소생 (Revive Soldier)
		//////////////////////////////////////////////////////////////////////////


		/// <summary>
		/// Adds the soldier.
		/// </summary>
		/// <param name="RecruitID">Recruit I.</param>
		public void AddSoldier(int RecruitID) {
			if (null != FormationComp) {
				Vector3 uPos = FormationComp.tacticalFormation.SpawnPosition(0.0f);
				uPos.y = Location.y;
				spawnAgent(RecruitID, uPos);
			}
		} // add the soldier

		/// <summary>
		/// Recruits the soldier.
		/// </summary>
		/// <param name="RecruitPos">Recruit position.</param>
		/// <param name="RecruitID">Recruit identifier.</param>
		public void RecruitSoldier(Vector3 RecruitPos, int RecruitID) {
			if (!IsNeutralControll && !IsUpperLimit_Troops) {
				if (0 == RecruitID) {
					// ID 0 becomes ID 1 once the research allows firebats.
					RecruitID = (ReasearchComp.CanBecomeFirebat) ? 1 : 0;
				}

				AAgent aAgent = spawnAgent(RecruitID, RecruitPos);
				if (null != aAgent) {
					// 인질을 데려오면 가산점이 추가된다
					if (null != ScoreComp) {
						ScoreComp.AddScore(aAgent.DropExprs * 3);
					}

					// 인질을 데려오면 경험치가 추가된다
					if (null != UpgradeComp) {
						UpgradeComp.AddExprs(aAgent.DropExprs);
					}
				}
			}
		} // recruit the random soldier


		/// <summary>
		/// Capatures the soldier.
		/// </summary>
		/// <returns><c>true</c>, if soldier was capatured, <c>false</c> otherwise.</returns>
		/// <param name="aAgent">A agent.</param>
		public bool CaptureBubble(AAgent aAgent) {
			// The roll is 1 to 99 because the integer Random.Range excludes its upper bound.
			if (bShouldCapture && (Random.Range(1, 100) <= ReasearchComp.CaptiveChance)) {
				doAgent_Bubble(aAgent);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Captures the soldier.
		/// </summary>
		/// <param name="dpBubble">A dropped bubble.</param>
		public void CaptureSoldier(DroppedPickup_Bubble dpBubble) {
			if (!IsNeutralControll && !IsUpperLimit_Troops && (null != dpBubble) && !dpBubble.HasHidden) {
				int thisAgentID = dpBubble.SoliderID;
				int thisTeamID = dpBubble.TeamID;

				AAgent aSoldier = spawnAgent(dpBubble.SoliderID, dpBubble.transform.position);
				// A captured soldier joins at half of its maximum health.
				aSoldier.ChangeHealth(-((int)(aSoldier.MaxHealth * 0.5f)));
				aSoldier.NeedDisappear = true;

				dpBubble.DestroyPickup();

				// 인질을 데려오면 가산점이 추가된다
				if (null != ScoreComp) {
					ScoreComp.AddScore(aSoldier.DropExprs * 2);
				}
			}
		} // capature a soldier


		/// <summary>
		/// Revives the soldier.
		/// </summary>
		/// <returns><c>true</c>, if soldier was revived, <c>false</c> otherwise.</returns>
		/// <param name="isSelf">If set to <c>true</c>, isSelf.</param>
		/// <param name="revAmount">Rev amount.</param>
		public bool ReviveSoldier(bool isSelf = false, int revAmount = 5) {
			if (!IsNeutralControll && !IsUpperLimit_Troops) {
				int maxLimit = ReasearchComp.TroopsUpperLimit - TeamAgentCount;
				revAmount = Mathf.Min(revAmount, maxLimit);

				List<DroppedPickup_TombStone> allPickups = (isSelf) ? AllTS_Self : AllTS_Other;
				// Tombstones are consumed from the front, including hidden ones, which are dropped
				// without spawning.
				while(0 < allPickups.Count){
					DroppedPickup_TombStone dpSoldier = allPickups[0];
					if (!dpSoldier.HasHidden) {
						Vector3 uPos = dpSoldier.transform.position;
						uPos.y = Location.y;

						int agentID = dpSoldier.SoliderID;
						if (0 == agentID) {
							agentID = (ReasearchComp.CanBecomeFirebat) ? 1 : 0;
						}
					
						AAgent aSoldier = spawnAgent(agentID, uPos);
						// A revived soldier loses 70 percent of its maximum health.
						aSoldier.ChangeHealth(-(int)(aSoldier.MaxHealth * 0.7f));
						aSoldier.NeedDisappear = true;

						dpSoldier.DestroyPickup();
						revAmount--;

						// 인질을 데려오면 가산점이 추가된다
						if (null != ScoreComp) {
							ScoreComp.AddScore(aSoldier.DropExprs);
						}
					}
					allPickups.RemoveAt(0);

					// 만족하면 루프를 탈출한다
					if(0 >= revAmount) {
						break;
					}
				}

				return true;
			}
			return false;
		} // revive a soldier

		// dropped the bubble
		protected void doAgent_Bubble(AAgent aAgent) {
			DroppedPickup_Bubble dp = MonoSingleton<FactoryDroppedPickup>.Instance.DropBubble(aAgent.Location) as DroppedPickup_Bubble;
			if (null != dp) {
				dp.TeamID = TeamID;
				dp.SetSoliderID(aAgent.AvatarID);
				dp.SetPickupColor(aAgent.AvatarColor);

				if (!IsLocalControll) {
					// Non-local teams pick up their own bubble after a 0.3 second delay.
					StartCoroutine(doDelayAction(0.3f, () => {
						CaptureSoldier(dp);
					}));
				}
			}
		} // drop bubble

		// dropped the tomb stone
		protected void doAgent_TombStone(AAgent aAgent) {
			float findPerct = Random.Range(1, 100);
			if (findPerct <= ReasearchComp.TombStoneChance) {
				DroppedPickup_TombStone dpTomb = MonoSingleton<FactoryDroppedPickup>.Instance.DropTombStone(aAgent.Location) as DroppedPickup_TombStone;
				if (null != dpTomb) {
					dpTomb.TeamID = TeamID;
					dpTomb.SoliderID = aAgent.AvatarID;
					dpTomb.SetPickupColor(TeamColor);
				}
			}
		} // drop tomb stone

		// Dead a Team Agent
		protected void doAgent_Died(AAgent aAgent, AAgent aKiller) {
			// should be captive?
			bool bCaptured = aAgent.CanCaptive;

			// Agents removed by conversion or marked to vanish leave no tombstone.
			if (!aAgent.NeedDisappear) {

				// a killer with a controller cancels the capture
				if (bCaptured && (null != aKiller && null != aKiller.Controller)) {
					bCaptured = false;
				}

				if (!bCaptured) {
					doAgent_TombStone(aAgent);
				}
			}

			// send message the agent has died
			Messenger<AAgent, AAgent>.Broadcast(MessageTypes.AgentDie, aAgent, aKiller);

			// unpossessed from the controller
			aAgent.UnPossessed();

			// disable the gameobject
			aAgent.gameObject.SetActive(false);
			// Deactivated before being returned to the pawn factory.
			MonoSingleton<FactoryPawns>.Instance.Despawn(aAgent.gameObject);
		}

		// Kill all units
		protected void doAgent_KillAll(GameObject thisKiller) {
			// do kill all units
			int totCount = tacticalTeam.TeamAgents.Count;
			// Each kill removes the agent from TeamAgents; an entry that is dead already or no agent
			// is removed here, so the index stays at 0.
			while (0 < tacticalTeam.TeamAgents.Count) {
				TacticalAgent tAgent = tacticalTeam.TeamAgents[0];
				AAgent aAgent = tAgent.Instigator as AAgent;

				if (null != aAgent && aAgent.IsAlive) {
					aAgent.TakeDamage(10000, thisKiller, Vector3.zero, Vector3.zero);
				}
				else {
					tacticalTeam.RemoveAgent(tAgent.CachedTransform);
				}
			}
		} // do kill all unit

		// Capture All units
		protected void doAgent_CaptureAll() {
		}

		// Kill count units
		protected void doAgent_KillCount(int unitID, int needNums) {
			int totCount = tacticalTeam.TeamAgents.Count;
			int i = 0;
			while (i < tacticalTeam.TeamAgents.Count) {
				TacticalAgent tAgent = tacticalTeam.TeamAgents[i];
				AAgent aAgent = tAgent.Instigator as AAgent;

				if (null != aAgent && aAgent.IsAlive && (aAgent.AvatarID == unitID)) {
					needNums--;
					aAgent.NeedDisappear = true;

					// if the damage has maximum health, must destroy this
					aAgent.TakeDamage(10000, null, Vector3.zero, Vector3.zero);

					// The index is not advanced because the killed agent has left the list and the
					// next one moved into slot i.
					if (0 < needNums) {
						continue;
					}

					break;
				}
				++i;
			}
		} // do kill some units
	} // end classs
