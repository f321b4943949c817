/*
 * Wraps Unity Ads behind a singleton. Each Show variant checks readiness first and does nothing
 * when no ad is ready, so a passed callback is then never invoked.
 */
using System;

using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager:Singleton<AdsManager>{
    public void Show(){
		if(Advertisement.IsReady()) {
            Advertisement.Show();
        }
    }

	public bool IsReady(){
        return Advertisement.IsReady();
    }

	public void Show(Action<ShowResult> callback){
		if(Advertisement.IsReady()) {
			ShowOptions options = new ShowOptions();
			options.resultCallback = callback;
            Advertisement.Show(string.Empty, options);
        }
    }

	public void ShowRewarded(){
		// Rewarded ads use the "rewardedVideo" placement, whose readiness is checked separately
		// from the default placement.
		if (Advertisement.IsReady("rewardedVideo")) {
			var options = new ShowOptions();
			Advertisement.Show("rewardedVideo", options);
		}
	}

	public void ShowRewarded(Action<ShowResult> callback){
        if (Advertisement.IsReady("rewardedVideo")) {
			var options = new ShowOptions();
			options.resultCallback = callback;
			Advertisement.Show("rewardedVideo", options);
		}
    }

	public bool IsReadyRewarded(){
		return Advertisement.IsReady("rewardedVideo");
	}
}
