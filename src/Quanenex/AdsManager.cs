/*
 * Wraps Unity Ads so the game can play a rewarded video and then grant the matching shop reward.
 * Awake starts the SDK, and ShowAd records the requested reward id in currentAdsID before playing
 * the videoReward placement. When the ad ends, AdCallbackhandler reads that id to choose the
 * reward, so the id must be set before Show is called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using Quanenex;

namespace Quanenex
{
    public class AdsManager : BaseClass
    {

        [Header("Referenced Data")]
        public string currentAdsID;

        [Header("Ads Setup")]
        public string gameID = string.Empty;
        public string videoReward = string.Empty;
        public string ADS_ZONE_DOUBLE_REWARD = string.Empty;
        public string ADS_ZONE_CHANGE_ENEMY = string.Empty;
        public string ADS_ZONE_FREE_GEM = string.Empty;
        public string ADS_ZONE_FREE_CHEST = string.Empty;



        void Awake()
        {
            // The second argument is test mode, so false requests live ads.
            Advertisement.Initialize(gameID, false);
        }

        public void ShowAd(string curAds)
        {
            string adsZone = videoReward;

            // An empty placement becomes null, which makes the SDK use its default placement.
            if(string.Equals(adsZone, string.Empty))
            {
                adsZone = null;
            }

            // This is stored even when no ad is ready, in which case no callback follows.
            currentAdsID = curAds;

            ShowOptions options = new ShowOptions();
            options.resultCallback = AdCallbackhandler;

            if (Advertisement.IsReady(adsZone))
            {
                Advertisement.Show(adsZone, options);
            }
        }

        void AdCallbackhandler(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("Mantaoss silahkan ambil Rewardnya !!!");

                    // The first equal field wins, so if every zone string is empty and curAds is
                    // empty, the change-enemy branch matches and nothing is granted.
                    if (currentAdsID.Equals(ADS_ZONE_CHANGE_ENEMY))
                    {
                    }
                    else if (currentAdsID.Equals(ADS_ZONE_DOUBLE_REWARD))
                    {
                    }
                    else if (currentAdsID.Equals(ADS_ZONE_FREE_GEM))
                    {
                        UI.Shop.getFreeGemsAfterAds();
                    }
                    else if(currentAdsID.Equals(ADS_ZONE_FREE_CHEST))
                    {
                        UI.Shop.OpenFreeChest();
                    }

                    break;
                // Skipped and failed ads only log and grant nothing.
                case ShowResult.Skipped:
                    Debug.Log("Walaah, kok di Skip bosque ?");
                    break;
                case ShowResult.Failed:
                    Debug.Log("Waduuh, Gagal petrikkk !!!");
                    break;
            }
        }
    }
}
