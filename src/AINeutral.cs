	/*
	 * Runs a neutral camp that spawns a randomized squad, patrols a waypoint loop and can
	 * regenerate harder. On respawn the inherited flow calls the overridden respawnTacticalGroup,
	 * which rolls a unit count per AllMaxMins entry, and respawnTacticalFormation, which picks a
	 * random formation; then the patrol coroutine starts. SetRegeneration, IsReady_Regeneration
	 * and DoRegeneration share RegenerationElapse and PatrolBornPos.
	 */
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;

	public class AINeutral : AIController {
		[SerializeField] protected Vector3[] AllMaxMins;
		[SerializeField] protected EFORMATION[] AllFmts;
		[SerializeField] protected Vector3[] PatrolPaths;
		[SerializeField] protected Color PatrolCR = Color.gray;
		protected Vector3 PatrolBornPos = Vector3.zero;
		[SerializeField] protected float PatrolWaitTimeMax = 5.0f;
		[SerializeField] protected float PatrolWaitTimeMin = 2.0f;
		protected float PatrolWaitTime;
		protected int PatrolWpID;
		protected int PatrolPause;

		[SerializeField] protected bool EnableCaptured;
		[SerializeField] protected bool EnableRegen = true;
		[SerializeField] protected float RegenMinTime = 10.0f;
		[SerializeField] protected float RegenMaxTime = 20.0f;
		protected float RegenerationElapse;

		[SerializeField] protected bool EnableRegenDifficulty = true;
		[SerializeField] protected float RegenDifficulty = 1.2f;

		public override void Awake() {
			base.Awake();

			TeamID = 0;
			TeamColor = PatrolCR;
			// Captured once in Awake, so every regeneration returns the camp to its first
			// position.
			PatrolBornPos = Location;
		}

		// called first frame update
		public void Start() {
			Respawn();
		}

		//////////////////////////////////////////////////////////////////////////
		//////////////////////////////////////////////////////////////////////////
		public override void Respawn() {
			if (IsPauseAI) {
				base.Respawn();

				SetCtrlAMode(true);

				PatrolWpID = 0;
				PatrolPause = 0;
				PatrolWaitTime = Random.Range(PatrolWaitTimeMin, PatrolWaitTimeMax);
				if (0 < PatrolPaths.Length) {
					// start position
					PatrolPaths[0] = PatrolBornPos;
					doCheckTeamLeader();
					ForceToPosition(Location);

					// go to the patrol process
					StartCoroutine(doPatrolNext());
				}
			}
		}

		public void SetRegeneration(float CurrTime) {
			float passElapse = Random.Range(RegenMinTime, RegenMaxTime);
			RegenerationElapse = CurrTime + passElapse;
		}

		public void DoRegeneration(bool addDiff = true) {
			Location = PatrolBornPos;

			// 난이도 상승
			if (addDiff && EnableRegenDifficulty) {
				if (null != AllMaxMins && 0 < AllMaxMins.Length) {
					for (int i = 0; i < AllMaxMins.Length; ++i) {
						// Each bound rises by at least one, then truncates: x=2 at 1.2 gives
						// max(3, 2.4)=3, while x=10 gives max(11, 12)=12.
						AllMaxMins[i].x = (int)Mathf.Max(AllMaxMins[i].x + 1.0f, AllMaxMins[i].x * RegenDifficulty);
						AllMaxMins[i].y = (int)Mathf.Max(AllMaxMins[i].y + 1.0f, AllMaxMins[i].y * RegenDifficulty);
					}
				}
			}
		}

		public bool IsReady_Regeneration(float CurrTime) {
			return (RegenerationElapse <= CurrTime);
		}

		//////////////////////////////////////////////////////////////////////////
		//////////////////////////////////////////////////////////////////////////
		protected IEnumerator doPatrolNext() {
			yield return new WaitForSeconds(3.0f);
			// Waypoint 0 is re-taken after a delay, once the squad has settled.
			PatrolPaths[0] = Location;
			while (!IsPauseAI) {

				// 일시적으로 머물러 있기
				if (0 < PatrolPause) {
					// A pause set by damage skips one waypoint advance, then resumes the attack
					// toward the current waypoint.
					if (--PatrolPause == 0) {
						// 공격 공격 공격!
						AttackToDestination(PatrolPaths[PatrolWpID]);
					}
				} else {
					// Advances and wraps, so with three waypoints the order is 1, 2, 0, 1.
					PatrolWpID = ++PatrolWpID % PatrolPaths.Length;
					AttackToDestination(PatrolPaths[PatrolWpID]);
					yield return new WaitForSeconds(10.0f);
				}

				yield return new WaitForSeconds(PatrolWaitTime);
			}
		}

		// Attacked another target
		protected override void doAgent_TakeDamage(AAgent aAgent, AAgent aDamager, int dmgAmount, Vector3 hitLoc, Vector3 hitMomentum) {
			base.doAgent_TakeDamage(aAgent, aDamager, dmgAmount, hitLoc, hitMomentum);

			// pause the patrol for one cycle
			if ((null != aDamager) && aAgent.ValidTarget(aDamager)) {
				bool isPausing = (0 < PatrolPause);
				// Only the first hit of a pause redirects the squad toward the damager's
				// controller; later hits just extend the pause by one cycle.
				PatrolPause = 1;
				if (!isPausing) {
					AttackToDestination(aDamager.Controller.Location);
				}
			}
		}

		// 그룹, 전술, 부대 생성
		protected override void respawnTacticalGroup() {
			// 캠프에서는 여러 유닛들이 항상 나오고
			if (null != AllMaxMins && 0 < AllMaxMins.Length) {
				// 진영의 출력 유닛 수와 갯수를 랜덤 값으로 해서 다양한 출력을 제공
				int initNums = 0;
				for (int i = 0; i < AllMaxMins.Length; ++i) {
					// The int overload of Random.Range excludes the upper bound, so x=2, y=5
					// yields 2 to 4 units; equal bounds yield exactly x.
					AllMaxMins[i].z = Random.Range((int)AllMaxMins[i].x, (int)AllMaxMins[i].y);
					initNums += (int)AllMaxMins[i].z;
				}

				initializeUnits = new int[initNums];
				for (int i = 0; i < AllMaxMins.Length; ++i) {
					for (int n = 0; n < AllMaxMins[i].z; ++n) {
						// Fills from the end with the entry index as the unit ID: counts {2,1}
						// produce [1,0,0].
						initializeUnits[--initNums] = i;
					}
				}
			}

			base.respawnTacticalGroup();
		}

		// 전술대형형
		protected override void respawnTacticalFormation() {
			if (null != AllFmts && 0 < AllFmts.Length) {
				// 랜덤 하게 대형을 펼치게 하자
				int fmtIndex = Random.Range(0, AllFmts.Length);
				initializeFMT = AllFmts[fmtIndex];
			}
			base.respawnTacticalFormation();
		}

		// on the editor draw the wp path
		public void OnDrawGizmos() {
			if ((null != PatrolPaths) && 0 < PatrolPaths.Length) {
				int totCount = PatrolPaths.Length;
				Gizmos.color = Color.green;
				for (int i = 0; i < totCount - 1; ++i) {
					Gizmos.DrawLine(PatrolPaths[i], PatrolPaths[i + 1]);
				}
			}
		} // on draw game object gizmo

	} // end calss
