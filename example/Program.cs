/*
 * Drives the game headlessly: Start boots the SDK and builds the scene, then each input line
 * becomes one command. Run removes comments and splits the line into words, then maps them onto
 * the Input stub, engine frames, OneSignal pushes, application pause and the ad stub's skip
 * switch. Click presses named UI objects, and Show prints the visible state. Start must run before
 * Run, since every command depends on the scene and the managers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AppodealAds.Unity.Api;
using BadBump;
using MibeRix.Melravex.ManagerSystem;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Does the engine's part: starts the SDK, runs one boot frame, loads the game scene, then plays the
    /// commands read from standard input, one a line.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Start();
            string line;
            // Reading stops at end of input, when ReadLine returns null.
            while ((line = Console.ReadLine()) != null)
            {
                Run(line);
            }
        }

        public static void Start()
        {
            StaticInstallerSDK.Init();
            // Build happens after this first frame, and the second frame is the scene's first.
            Engine.RunFrame();
            GameScene.Build();
            Engine.RunFrame();
        }

        public static void Run(string line)
        {
            // Everything after the first # is a comment, and repeated spaces are ignored. For
            // example, "down 270 480 # press" gives down, 270 and 480.
            var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                // Blank lines and comment-only lines are not echoed.
                return;
            }
            Console.WriteLine("> " + line);
            switch (words[0])
            {
                case "frames":
                    // A missing or non-numeric count throws here.
                    Frames(int.Parse(words[1]));
                    break;
                case "down":
                case "move":
                    Input.mousePosition = Point(words, 1);
                    // down and move behave the same: they move the pointer, hold the button and
                    // run one frame.
                    Input.SetMouseButton(true);
                    Frames(1);
                    break;
                case "up":
                    Input.SetMouseButton(false);
                    Frames(1);
                    break;
                case "click":
                    // Coordinates are used only when both are given. For example, "click Revive
                    // 270" has three words, so the current mouse position is used.
                    Click(words[1], words.Length > 3 ? Point(words, 2) : Input.mousePosition);
                    break;
                case "push":
                    // Each word is key=value, split at the first =, so later = signs stay in the
                    // value. A word without = or a repeated key throws.
                    OneSignal.OpenNotification(words.Skip(1).Select(w => w.Split('=', 2)).ToDictionary(kv => kv[0], kv => (object)kv[1]));
                    break;
                case "pause":
                case "resume":
                    Engine.SetApplicationPause(words[0] == "pause");
                    break;
                case "ads":
                    // Any word other than skip turns skipping off again.
                    Appodeal.SkipRewardedVideo = words[1] == "skip";
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("Unknown command: " + words[0]);
                    break;
            }
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.RunFrame();
            }
        }

        /// <summary>
        /// The invariant culture makes "1.5" parse the same under any locale; z stays 0.
        /// </summary>
        private static Vector3 Point(string[] words, int index) =>
            new Vector3(float.Parse(words[index], CultureInfo.InvariantCulture), float.Parse(words[index + 1], CultureInfo.InvariantCulture));

        /// <summary>
        /// Presses the active UI element of that name (a window's copy too): its Button, else its pointer handlers.
        /// </summary>
        private static void Click(string name, Vector3 position)
        {
            // Find looks only at active objects. A window opened by WindowManager is a copy named
            // with (Clone), so it is found by its prefab name through the fallback.
            var target = GameObject.Find(name) ?? GameObject.Find(name + "(Clone)");
            if (target == null)
            {
                Console.WriteLine("Nothing named " + name + " is on the screen");
                return;
            }
            // The position is set first, so handlers that read Input.mousePosition see the click
            // point.
            Input.mousePosition = position;
            var button = target.GetComponent<Button>();
            if (button != null)
            {
                button.onClick.Invoke();
                return;
            }
            // Without a Button, the object receives down, up and then click, as a tap would
            // deliver them.
            var data = new PointerEventData { position = position };
            target.GetComponents<IPointerDownHandler>().ToList().ForEach(h => h.OnPointerDown(data));
            target.GetComponents<IPointerUpHandler>().ToList().ForEach(h => h.OnPointerUp(data));
            target.GetComponents<IPointerClickHandler>().ToList().ForEach(h => h.OnPointerClick(data));
        }

        /// <summary>
        /// Prints what the screen shows: active texts and fills, open windows and the blobs.
        /// </summary>
        public static void Show()
        {
            // These searches return only active objects, so closed windows and inactive templates
            // are not printed.
            foreach (var text in Object.FindObjectsOfType<Text>())
                Console.WriteLine($"  text {text.name}: {text.text}");
            foreach (var text in Object.FindObjectsOfType<TMP_Text>())
                Console.WriteLine($"  text {text.name}: {text.text}");
            foreach (var image in Object.FindObjectsOfType<Image>())
                Console.WriteLine($"  fill {image.name}: {image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture)}");
            foreach (var window in Object.FindObjectsOfType<AbstractWindow>())
                Console.WriteLine($"  window {window.name}");
            var blobs = Toolbox.GetManager<PoolPlayers>().GetPlayers();
            Console.WriteLine($"  score {Score.Instance.score}, {blobs.Count} blobs: " +
                string.Join(" ", blobs.Select(b => $"colour {b.GetComponent<ColorID>().colorId} at {b.transform.position}")));
        }
    }
}
