/*
 * Loads per-network ad parameters, sets up both ad networks and funnels their events into one
 * dispatcher. OnChange clones network events into a locked queue, and Update drains that queue on
 * Unity's frame loop, so the dispatcher's listeners run from Update rather than from the network's
 * callback. Show and request calls go to currentNetwork, which Init sets to the Appodeal network.
 * Until Init gets that far, or when ads are off, those calls do nothing or return false.
 */
using System;
using System.Collections.Generic;
using ru.melvanor.change_dispathcher;
using ru.melvanor.utils;
using SimpleJSON;
using UnityEngine;

namespace MibeRix.Ads
{
    public class AdManager : MonoBehaviour {

        private const string PARAMS_FILE = "SDKParams";
        
        private object threadLock = new object();
        private AdMobNetwork adMob;
        private AppodealNetwork appodeal;
        public ChangeDispatcher<AdChange> dispatcher = new ChangeDispatcher<AdChange>();
        public System.Action<string, string> OnError = delegate { };
        private IAdNetwork currentNetwork;

        private List<AdChange> changes = new List<AdChange>();
        private bool isAdFree = false;
        private bool hasChangesForSend = false;

        public void Init(bool _isAdsFree = false)
        {
            // Called before the ad-free check, so the object persists across scene loads in either
            // case.
            DontDestroyOnLoad(this);
            isAdFree = _isAdsFree;
            if (isAdFree)
                return;

            TextAsset paramsFile = Resources.Load<TextAsset>(PARAMS_FILE);
            if (paramsFile == null)
            {
                Debug.LogError("Couldn't load ad params from " + PARAMS_FILE);
                return;
            }
            JSONNode root = JSON.Parse(paramsFile.text);
            // Every AdChangeType value is gathered, so each network forwards all event kinds to
            // OnChange.
            List<StringEnum> changeTypeValues = StringEnum.GetAll(typeof (AdChangeType));

            JSONNode admob = root[AdNetworkType.ADMOB.value];
            adMob = new AdMobNetwork();
            adMob.Init(admob);
            adMob.OnError += OnError;
            for (int i = 0; i < changeTypeValues.Count; i++)
            {
                adMob.dispatcher.addChangeListener((AdChangeType)changeTypeValues[i], OnChange);
            }

            JSONNode appodealJSON = root[AdNetworkType.APPODEAL.value];
            appodeal = new AppodealNetwork();
            appodeal.Init(appodealJSON);
            appodeal.OnError += OnError;
            for (int i = 0; i < changeTypeValues.Count; i++)
            {
                appodeal.dispatcher.addChangeListener((AdChangeType)changeTypeValues[i], OnChange);
            }

            currentNetwork = appodeal;
        }

        void OnDestroy()
        {
        }

        public void OnPolicy(bool accept)
        {
            currentNetwork?.OnPolicy(accept);
        }

        /// <summary>
        /// The lock pairs with the one in Update, so adds and the drain never interleave. The clone
        /// keeps the queued event separate from the network's instance.
        /// </summary>
        void OnChange(AdChange change)
        {
            Debug.Log("AdManager.OnChange " + change.type.value);
            lock (threadLock)
            {
                changes.Add(change.Clone());
                hasChangesForSend = true;
            }
        }

        void Update()
        {
            // Dispatch happens inside the lock. Each change is sent under its own event type, and
            // a throwing listener is logged without stopping the rest of the batch.
            lock (threadLock)
            {
                if (hasChangesForSend)
                {
                    Debug.Log("AdManager.Update: changes for send=" + changes.Count);
                    for (int i = 0; i < changes.Count; i++)
                    {
                        try
                        {
                            dispatcher.dispatchChange(changes[i], changes[i].type);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("[AdManager] Eror Dispatcher Send " + e);
                        }
                    }

                    // Clearing after the loop means each queued change is dispatched once.
                    changes.Clear();
                    hasChangesForSend = false;
                }
            }
        }

        public void RequestInterstitialVideo()
        {
            if (isAdFree) return;

            currentNetwork?.RequestInterstitial(null);
        }

        public bool ShowInterstitialVideo()
        {
            if (isAdFree) return false;

            if (currentNetwork == null) return false;
            
            return currentNetwork.ShowInterstitial(null);
        }

        public void RequestRewardedVideo()
        {
            if (isAdFree) return;

            currentNetwork?.RequestRewardedVideo(null);
        }

        public bool ShowRewardedVideo()
        {
            if (isAdFree) return false;

            if (currentNetwork == null) return false;
            
            return currentNetwork.ShowRewardedVideo();
        }

        /// <summary>
        /// Unlike the video calls, the banner calls don't check isAdFree; they rely on
        /// currentNetwork being null in that case.
        /// </summary>
        public void ShowBottomBanner()
        {
            currentNetwork?.RequestAndShowBanner( null);
        }

        public void HideBottomBanner()
        {
            currentNetwork?.HideBanner(null);
        }
    }
}
