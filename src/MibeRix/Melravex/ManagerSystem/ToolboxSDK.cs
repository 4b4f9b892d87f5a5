/*
 * Static registry that maps each manager's exact runtime type to a single instance; registering a
 * type again replaces the stored entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MibeRix.Melravex.ManagerSystem
{
    public class ToolboxSDK
    {
        private static Dictionary<Type, AbstractManagerSDK> managers = new Dictionary<Type, AbstractManagerSDK>();

        public static void AddInstManager(AbstractManagerSDK manager)
        {
            managers[manager.GetType()] = manager;
            manager.Init();
        }
        public static T AddManager<T>() where T : MonoBehaviour
        {
            // T must derive from AbstractManagerSDK, otherwise the cast yields null and Init
            // throws. Init runs before the entry is stored, so OnInit cannot look up its own
            // manager here, while AddInstManager registers first.
            var manager = new GameObject(typeof(T).ToString()).AddComponent<T>();
            (manager as AbstractManagerSDK).Init();
            managers[typeof(T)] = manager as AbstractManagerSDK;
            return manager;
        }
        public static T GetManager<T>() where T : MonoBehaviour
        {
            // Lookup is by exact type, so asking for a base type returns null.
            if (!managers.ContainsKey(typeof(T)))
            {
                return null;
            }
            return managers[typeof(T)] as T;
        }
    }
}
