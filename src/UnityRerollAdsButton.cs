/*
 * Button that plays a rewarded Unity Monetization video. Each finished view rerolls the upgrade
 * stats until maxReroll rerolls are used, then the button hides itself. It is clickable only while
 * the placement is ready, and skipped or failed views grant nothing.
 */
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.UI;



[RequireComponent(typeof(Button))]
public class UnityRerollAdsButton : MonoBehaviour
{
    Button adButton;
    public int rerollCount;
    public int maxReroll;

    public string placementId = "rewardedVideo";
    string gameId = "YOUR_GAME_ID";

    void Start()
    {
        rerollCount = 0;

        adButton = GetComponent<Button>();
        if (adButton) adButton.onClick.AddListener(ShowAd);
        if (Monetization.isSupported)
        {
            // The second argument enables test mode.
            Monetization.Initialize(gameId, true);
        }
    }

    void Update()
    {
        // Checked every frame, so the button greys out whenever no ad is ready.
        if (adButton) adButton.interactable = Monetization.IsReady(placementId);
    }

    void ShowAd()
    {
        var options = new ShowAdCallbacks();
        // Fires when the video closes and reports whether it finished, was skipped or failed.
        options.finishCallback = HandleShowResult;
        var ad = Monetization.GetPlacementContent(placementId) as ShowAdPlacementContent;
        ad.Show(options);
    }

    void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            // With maxReroll 2, the first two finished ads reroll, and the second also hides the
            // button and resets the count.
            if (rerollCount < maxReroll)
            {
                UpgradeSystem.instance.rollRandomStats();
                rerollCount += 1;
            }
            if (rerollCount >= maxReroll)
            {
                gameObject.SetActive(false);
                rerollCount = 0;
            }
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("The player skipped the video - DO NOT REWARD!");
        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
        }
    }
}
