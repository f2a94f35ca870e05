/*
 * Offers a rewarded video for a revive. The countdown is disabled first, a reward revives and
 * closes the panel, and the other callback ends the game after 0.15 s.
 */
using UnityEngine;

public class RevivePanel : Panel {

	public ReviveTime time;

	public void OnAdClick() {
		time.enabled = false;
		EzAds.ShowRewardedVideo ((_) => {
			GameController.GetInstance ().Revive ();
			Close ();
		}, () => {
			Invoke ("GameOver", 0.15f);
		});
	}

	public void GameOver() {
		GameManager.instance.GameOver ();
		Close ();
	}
}
