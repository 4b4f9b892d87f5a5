using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using AppodealAds.Unity.Api;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test is a fresh start of the app with an empty save, in the invariant region (no consent
    /// asked) unless it says otherwise; what the services print is captured in Output.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        private readonly TextWriter console = Console.Out;
        protected readonly StringWriter Output = new StringWriter();

        protected GameTest()
        {
            Engine.Reset();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "badbump-tests", Guid.NewGuid().ToString());
            SetRegion("");
            Appodeal.SkipRewardedVideo = false;
            Application.platform = RuntimePlatform.Android;
            AppMetrica.Instance.Events.Clear();
            Console.SetOut(Output);
        }

        public void Dispose()
        {
            Console.SetOut(console);
            Engine.Reset();
            if (Directory.Exists(Application.persistentDataPath))
            {
                Directory.Delete(Application.persistentDataPath, true);
            }
        }

        /// <summary>
        /// "" is the invariant culture, whose region lies outside the EEA.
        /// </summary>
        protected static void SetRegion(string culture)
        {
            CultureInfo.CurrentCulture = new CultureInfo(culture);
            CultureInfo.CurrentCulture.ClearCachedData();
        }

        protected static void Run(params string[] lines) => lines.ToList().ForEach(Program.Run);

        /// <summary>
        /// A new start of the app on the same save.
        /// </summary>
        protected static void Restart()
        {
            Engine.Reset();
            Program.Start();
        }

        protected static List<string> Events => AppMetrica.Instance.Events.Select(e => e.Key).ToList();

        protected static Dictionary<string, object> LastEvent(string name) => AppMetrica.Instance.Events.Last(e => e.Key == name).Value;

        protected static T Manager<T>() where T : MonoBehaviour => Toolbox.GetManager<T>();

        protected static T Find<T>(string name) where T : Component =>
            UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);
    }
}
