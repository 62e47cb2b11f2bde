using UnityEngine;
using UnityEngine.SceneManagement;

namespace CallaZa {
	public class StartBowlingBonusGameAction : PrioritizedTransitionAction {

		override public void DoAction() {
			StandaloneLevelController.Instance.StandaloneBonusgameController.RegisterForBonusgame(StandaloneBonusgameController.BG_TYPE.BOWLERGAME);

			// the bonus game is started from the main menu once the game scene is gone
			SceneManager.activeSceneChanged += MenuSceneActivated;
			StandaloneLevelController.Instance.UnloadGameScene();
		}

		void MenuSceneActivated(Scene from, Scene to) {
			if (to.buildIndex != StandaloneLevelController.Instance.GetMenuSceneIndex())
				return;

			SceneManager.activeSceneChanged -= MenuSceneActivated;
			StandaloneLevelController.Instance.StandaloneBonusgameController.StartGame();
		}
	}
}
