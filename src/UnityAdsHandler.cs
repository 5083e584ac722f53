using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsHandler : MonoBehaviour {

    public bool initializeManually;
    public LevelManager levelManager;
    public string gameId; // Hold game Id
    /// <summary>
    /// Use for initialization
    /// </summary>
    void Start () {
        if (initializeManually)
        {
            Advertisement.Initialize(gameId);
        }
    }

    /// <summary>
    /// Use to show video
    /// </summary>
    public void ShowRewardedVideo()
    {
        var options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        // The placement id must match the rewardedVideo placement set up for this game in Unity
        // Ads.
        Advertisement.Show("rewardedVideo", options);
    }

    /// <summary>
    /// Check if AD succeeded, failed or skipped
    /// </summary>
    /// <param name="result"></param>
    public void HandleShowResult(ShowResult result)
    {
        // Every result is passed to LevelManager as a code: Finished is 0, Skipped 1, Failed 2.
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offer a reward to the player");
            // Reward the user for watching the ad to completion.
            if(levelManager != null)
            {
                levelManager.RewardPlayer(0);
            }

        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");
            // Do not reward the user for skipping the ad.
            if (levelManager != null)
            {
                levelManager.RewardPlayer(1);
            }

        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
            // Do not reward the user when the ad fails.
            if (levelManager != null)
            {
                levelManager.RewardPlayer(2);
            }

        }
    }

    /// <summary>
    /// Opens the store page for the user to rate
    /// </summary>
    /// <param name="storeId"></param>
    public void RateUs(string storeId) {
        // The market scheme only opens on devices that have a store app installed.
        Application.OpenURL("market://details?id=" + storeId);
    }
}
