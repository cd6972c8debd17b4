	/*
	 * Drives a player team: each leader check also moves TeamCenter to the squad's center, and
	 * after respawn the hero's team info gets a name and color. A local player keeps the stored
	 * "PreviousName" and white; others get a random AI name and red.
	 */
	using UnityEngine;

	public class AIPlayer : AIController {
		public SpawnPoint TeamSP;
		public Transform TeamCenter;

		protected override void doCheckTeamLeader() {
			base.doCheckTeamLeader();

			if (tacticalTeam != null && 0 < TeamAgentCount) {
				TeamCenter.position = tacticalTeam.CenterPosition();
			}
		}

		public override void Respawn() {
			base.Respawn();

			if (null != tacticalHero) {
				TeamInfoComponent teamInfoComp = tacticalHero.GetComponent<TeamInfoComponent>();
				if (null != teamInfoComp) {
					string userName = PlayerPrefs.GetString("PreviousName");
					if (!IsLocalControll) {
						userName = Singleton<DataTable>.Instance.RandomAIName();
					}

					teamInfoComp.SetName(userName);
					if (!IsLocalControll) {
						teamInfoComp.SetColor(Color.red);
					} else {
						teamInfoComp.SetColor(Color.white);
					}
				}
			}
		}
	} // end classs
