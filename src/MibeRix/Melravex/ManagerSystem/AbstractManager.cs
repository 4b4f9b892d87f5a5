/*
 * Bootstraps the SDK managers before the first scene loads. StaticInstallerSDK.Init creates each
 * manager on its own persistent GameObject through ToolboxSDK, which runs that manager's OnInit.
 * It then instantiates any prefabs listed in a PrefabAssetRunInstallerSDK asset loaded from
 * Resources. Managers are created in a fixed order, so an OnInit can rely only on managers created
 * before it. AbstractManagerSDK makes OnInit run at most once per instance, however often Init is
 * called.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MibeRix.Melravex.ManagerSystem
{
    public abstract class AbstractManagerSDK : MonoBehaviour
    {
        bool IsInit;
        public void Init()
        {
            if (!IsInit)
            {
                IsInit = true;
                OnInit();
            }
        }
        public abstract void OnInit();
    }

    /// <summary>
    /// Must sit in a Resources folder under the file name PrefabAssetRunInstallerSDK for PrefabLoad
    /// to find it.
    /// </summary>
    [CreateAssetMenu(fileName = "PrefabAssetRunInstallerSDK", menuName = "MinoNia/SDK/PrefabAssetRunInstallerSDK")]
    public class PrefabAssetRunInstallerSDK : ScriptableObject
    {
        public List<GameObject> Prefabs;
    }

    public static class StaticInstallerSDK
    {
        static List<object> handles;
        static bool isDebug;

        /// <summary>
        /// Unity calls this once, after the first scene's objects are loaded but before their
        /// Awake, so the managers exist before any scene script starts.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void Init()
        {
            handles = new List<object>();
            CreateManager<MibeRix.Analytic.AnalyticManager>();
            CreateManager<MibeRix.Ads.AdController>();
            CreateManager<MibeRix.Push.PushManager>();
            CreateManager<MibeRix.Social.FacebookEventsManager>();
            CreateManager<MibeRix.Analytic.FirebaseManager>();

            PrefabLoad();
        }

        static void InternalLog(string log)
        {
            if (isDebug)
                Debug.Log($"[StaticInstaller] {log}");
        }

        /// <summary>
        /// Counts only exact type matches, so an existing instance of a subclass does not stop a
        /// new T from being added.
        /// </summary>
        static void AddHandles<T>() where T : new()
        {
            if (handles.Where((x) => x.GetType() == typeof(T)).Count() == 0)
            {
                T newHandle = new T();
                handles.Add(newHandle);
            }
        }

        static void PrefabLoad()
        {
            PrefabAssetRunInstallerSDK prefagAsset = Resources.Load<PrefabAssetRunInstallerSDK>("PrefabAssetRunInstallerSDK");
            // A missing asset or list is skipped, null entries are skipped, and a prefab whose
            // instantiation throws is logged and skipped so the rest still load in list order.
            if (prefagAsset != null && prefagAsset.Prefabs != null)
                for (int i = 0; i < prefagAsset.Prefabs.Count; i++)
                {
                    GameObject prefab = prefagAsset.Prefabs[i];
                    if (prefab != null)
                    {
                        try
                        {
                            GameObject.Instantiate(prefab);
                        }
                        catch
                        {
                            InternalLog("No Instantiate prefab");
                        }
                    }
                }
        }

        public static T CreateManager<T>() where T : AbstractManagerSDK
        {
            T manager = ToolboxSDK.AddManager<T>();
            // Keeps the manager's GameObject alive across scene changes.
            GameObject.DontDestroyOnLoad(manager.gameObject);
            return manager;
        }
    }
}
