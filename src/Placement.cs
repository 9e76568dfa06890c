/*
 * Wraps one ad placement for the Unity Ads SDK. ShowContent stores the caller's callbacks and, if
 * the SDK reports content for the placement name, shows it. HandleShowResult then tracks an
 * analytics event and invokes shown or dismissed.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class Placement {
    private PlacementInfo info;
    private System.Action shown;
    private System.Action dismissed;
	
	public Placement(PlacementInfo info) {
        this.Init(info);
    }

    public void Init(PlacementInfo info) {
        this.info = info;
    }
	
	/// <summary>
	/// Only a finished ad calls shown; skipped and failed both call dismissed, and a failure
	/// records no analytics event.
	/// </summary>
	private void HandleShowResult( ShowResult result ) {
		switch (result) {
			case ShowResult.Finished:
				Debug.Log ("[ADS] The ad was successfully shown.");
				Coola.TrackEvent(new AdCompletedEvent(info));
                shown();
				break;
			case ShowResult.Skipped:
				Debug.Log ("[ADS] The ad was skipped before reaching the end.");
				Coola.TrackEvent(new AdDismissedEvent(info));
                dismissed();
				break;
			case ShowResult.Failed:
				Debug.LogError ("[ADS] The ad failed to be shown.");
                dismissed();
				break;
		}
	}
	
	public void ShowContent (System.Action shown, System.Action dismissed)
	{
        this.shown = shown;
        this.dismissed = dismissed;
		if (Advertisement.IsReady(info.name)) {
			Debug.Log ("[ADS] showing content for " + info.name);
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show (info.name, options);
        }
		else {
			Debug.Log ("[ADS] content not ready for " + info.name);
            dismissed();
            this.Init(info);
		}
	}

    /// <summary>
    /// Also false whenever the team's noAds flag is set.
    /// </summary>
    public bool IsReady {
        get {
            return Advertisement.IsReady(info.name) && !GlobalConfig.teamProps.noAds;
        }
    }
}
