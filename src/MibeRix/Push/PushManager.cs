/*
 * Sets up OneSignal push notifications in Unity's Start, using an app key read from the SDKParams
 * JSON text asset in Resources. Opened notifications are passed on through public delegates. When
 * a notification is opened, OnOpened fires first, then OnReciveData once per additional-data
 * entry. The player id is stored when OneSignal reports it.
 */
using MibeRix.Melravex.ManagerSystem;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

namespace MibeRix.Push
{
    public class PushManager : AbstractManagerSDK
    {
        public delegate void onReciveData(string key, object value);
        public delegate void onOpened();
        /// <summary>
        /// Both delegates start as no-ops so they can be invoked with no subscribers; assigning
        /// null to them would make invocation throw.
        /// </summary>
        public onReciveData OnReciveData = (string a, object b) => { };
        public onOpened OnOpened = () => { };
        public string playerID;

        public override void OnInit()
        {
        }

        private void OnNotificationOpened(OSNotificationOpenedResult result)
        {
            Debug.Log("[OneSignal] Opened Message!");
            OnOpened();

            // Missing additional data is treated as empty, so in that case only OnOpened fires.
            foreach (KeyValuePair<string, object> v in result.notification.payload.additionalData ?? new Dictionary<string, object>())
            {
                OnReciveData(v.Key, v.Value);
                Debug.Log($"[OneSignal] Key: {v.Key} Value: {v.Value}");
            }
        }

        private void GetIds(string playerID, string pushToken)
        {
            this.playerID = playerID;
            Debug.Log("[OneSignal] PlayerID: " + playerID);
        }

        private void Start()
        {
            // Without this asset OneSignal is never initialized and playerID stays null.
            TextAsset apiAsset = Resources.Load<TextAsset>("SDKParams");

            if (apiAsset == null)
            {
                Debug.LogError("Couldn't load onesignal params from SDKParams");
                return;
            }
            // Expects JSON with an appKey entry nested under a OneSignal object.
            string appId = JSON.Parse(apiAsset.text)["OneSignal"]["appKey"];

            OneSignal.StartInit(appId)
                      .HandleNotificationOpened(OnNotificationOpened)
                      .EndInit();

            OneSignal.IdsAvailable(GetIds);
            OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
        }
    }
}
