/*
 * Starts Firebase in Unity's Start by asynchronously checking and fixing its dependencies. If the
 * result is Available it enables analytics collection, otherwise it prints an error. OnInit is
 * empty, so nothing Firebase-related happens when the manager is registered.
 */
using Firebase;
using MibeRix.Melravex.ManagerSystem;
using UnityEngine;

namespace MibeRix.Analytic
{
    public class FirebaseManager : AbstractManagerSDK
    {
        /// <summary>
        /// Holds UnavailableOther until the dependency check finishes and its continuation
        /// overwrites it with the result.
        /// </summary>
        private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

        public override void OnInit()
        {
        }

        private void Start()
        {
            //! Инициализация зависимостей может занять некоторе время, поэтому асинхронный вызов метода
            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                dependencyStatus = task.Result;

                if (dependencyStatus == DependencyStatus.Available)
                {
                    InitFarebase();
                }
                else
                {
                    MonoBehaviour.print("Error Init FireBase");
                }
            });
        }

        private void InitFarebase()
        {
            // включаем сбор данных аналитики для Firebase
            Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
        }
    }
}
