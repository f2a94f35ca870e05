// Stand-in for EzAds, the outside ad service. No ad network is here: a rewarded video counts as
// watched at once, and onReward is called.
using System;

public static class EzAds {

	public static void ShowRewardedVideo (Action<bool> onReward, Action onFail) {
		onReward (true);
	}
}
