/*
 * Builds the whole game scene in code and returns its root. Prefab templates (the blob, two
 * mirrored levels and three windows) are made first, because the managers created after them hold
 * references to those templates. Helper methods then create each object, attach components, and
 * fill both public fields and private serialized fields. The root stays inactive until every
 * reference is set, and the final activation is the single point where the scene comes alive.
 */
using System.Collections.Generic;
using System.Reflection;
using BadBump;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the game scene as the engine would load it: every object is made under an inactive root,
    /// which is then activated at once, so every component gets Awake in order. Prefabs live under an
    /// inactive holder. World units: the camera's view is 20 high; the screen is 540 x 960 pixels, 48 a unit.
    /// </summary>
    public static class GameScene
    {
        public static GameObject Build()
        {
            var scene = new GameObject("GameScene");
            // AddComponent on an inactive object does not run Awake, so no component can see an
            // unset field before activation at the end of Build.
            scene.SetActive(false);

            // With orthographicSize 10 and a 540 by 960 screen, the view is 20 high and 20 * 540 /
            // 960 = 11.25 wide, so x runs from -5.625 to 5.625 and the level objects at x = ±3
            // stay on screen.
            var camera = Add<Camera>(Make("Main Camera", scene.transform, 0, 0));
            camera.orthographicSize = 10;
            camera.transform.position = new Vector3(0, 0, -10);

            var prefabs = Make("Prefabs", scene.transform);
            // Templates under this inactive holder never run Awake, and the copies made of them
            // inside it stay inactive too.
            prefabs.SetActive(false);
            var blob = MakeBlob(prefabs.transform);
            var levelsAsset = ScriptableObject.CreateInstance<LevelsAsset>();
            // Level1 is built with side 1 and Level2 with side -1, so Level2 is Level1 mirrored
            // left to right.
            levelsAsset.levels = new List<GameObject> { MakeLevel("Level1", prefabs.transform, blob, 1), MakeLevel("Level2", prefabs.transform, blob, -1) };
            // WindowManager.CreateWindow finds these windows by their object names: GameOver,
            // GameFinish and GDPR.
            var windows = new List<AbstractWindow> { MakeGameOver(prefabs.transform), MakeGameFinish(prefabs.transform), MakeGdpr(prefabs.transform) };

            var toolbox = Make("Toolbox", scene.transform);
            Add<Toolbox>(toolbox).scriptableObjects = new List<ScriptableObject> { levelsAsset };
            // Toolbox.Awake searches only its own object's components for installers, so any
            // installer has to be added to this same object.
            Add<GameInstaller>(toolbox);

            var gameState = Add<GameState>(Make("GameState", scene.transform));
            var levelManager = Add<LevelManager>(Make("LevelManager", scene.transform));
            levelManager.mapRoot = Make("Map", scene.transform).transform;
            levelManager.playerPrefab = blob;
            Add<PoolPlayers>(Make("PoolPlayers", scene.transform));
            var pointController = Add<PointController>(Make("PointControl", scene.transform));
            pointController.parkingPointController = Make("ParkingPoint", scene.transform, 0, -6).transform;
            Add<CheckPointManager>(Make("CheckPointManager", scene.transform));
            var canvas = Make("Canvas", scene.transform);
            // WindowManager instantiates each window under its own transform, so open windows end
            // up inside the Canvas.
            Add<WindowManager>(Make("Windows", canvas.transform)).windows = windows;
            Add<TimerManager>(Make("TimerManager", scene.transform));
            Add<AnalyticEvents>(Make("AnalyticEvents", scene.transform));

            Add<MouseControl>(Make("MouseControl", scene.transform)).pointControl = pointController.transform;
            Add<Score>(Make("Score", scene.transform));
            var colorAsset = ScriptableObject.CreateInstance<ColorAsset>();
            // Colour ids 0 to 2; the level obstacle and the colour bonus are both painted with id
            // 1.
            colorAsset.colors = new List<ColorItem>
            {
                new ColorItem { id = 0, color = new Color(0.2f, 0.6f, 1f) },
                new ColorItem { id = 1, color = new Color(1f, 0.3f, 0.3f) },
                new ColorItem { id = 2, color = new Color(0.3f, 0.9f, 0.4f) }
            };
            Add<ColorResolver>(Make("ColorResolver", scene.transform)).colorAsset = colorAsset;

            var gameUi = Make("GameUI", canvas.transform);
            var ui = Add<GameUI>(gameUi);
            ui.levelCurrent = Label<TextMeshProUGUI>("LevelCurrent", gameUi.transform, 60, 920, "");
            ui.levelNext = Label<TextMeshProUGUI>("LevelNext", gameUi.transform, 480, 920, "");
            ui.scoreCurrent = Label<Text>("Score", gameUi.transform, 270, 880, "");
            ui.levelProgress = Add<Image>(Make("Progress", gameUi.transform, 270, 920));
            var tutorial = Make("MicroTutorial", canvas.transform, 270, 300);
            Add<MicroTutorial>(tutorial);
            Label<Text>("Hint", tutorial.transform, 270, 300, "Press and drag to steer the blobs");
            gameState.GameUI = gameUi;
            gameState.microTutorialUI = tutorial;
            // Because it is inactive when the root is activated, MicroTutorial gets no Awake at
            // that point.
            tutorial.SetActive(false); // shown by GameState with a level

            // These ids match the link ids in the GDPR dialog text, privacy and terms.
            Add<GDPRPolicyManager>(Make("GDPRPolicyManager", scene.transform)).urls = new List<GDPRPolicyManager.URL>
            {
                new GDPRPolicyManager.URL { id = "privacy", url = "https://example.com/privacy" },
                new GDPRPolicyManager.URL { id = "terms", url = "https://example.com/terms" }
            };

            // Activation is the moment every component in the scene that is not under an inactive
            // holder gets its Awake.
            scene.SetActive(true);
            return scene;
        }

        /// <summary>
        /// A blob: ColorID, SpriteRenderer, Rigidbody2D, CircleCollider2D, PlayerMovement, PlayerCollision, GameOverPlayer.
        /// </summary>
        private static GameObject MakeBlob(Transform prefabs)
        {
            // Burst is a sibling of Blob, not a child. Instantiate remaps only references inside
            // the copied hierarchy, so every blob copy keeps pointing at this one particle system.
            var particles = Make("Burst", prefabs);
            Add<ParticleSystem>(particles);
            var blob = Make("Blob", prefabs);
            var id = Add<ColorID>(blob);
            id.isPlayer = true;
            id.sprite = Add<SpriteRenderer>(blob);
            Add<Rigidbody2D>(blob);
            // A radius of 0.3 gives a diameter of 0.6; with copies placed 0.8 apart, neighbouring
            // blobs start with a 0.2 gap.
            Add<CircleCollider2D>(blob).radius = 0.3f;
            var movement = Add<PlayerMovement>(blob);
            // The field names must exactly match private instance fields of PlayerMovement.
            // GetField returns null for an unknown name, and SetValue then throws.
            Serialize(movement, "lineRenderer", Add<LineRenderer>(blob));
            // Eye lies inside the blob, so each copy gets its own eye, placed 0.1 above the copy's
            // centre.
            Serialize(movement, "eye", Make("Eye", blob.transform, 0, 0.1f));
            Add<PlayerCollision>(blob);
            Add<GameOverPlayer>(blob).particles = particles;
            return blob;
        }

        /// <summary>
        /// Level coordinates are local to the level's Elevator, which scrolls down until the Roof
        /// reaches the top of the view; side mirrors the level left to right.
        /// </summary>
        private static GameObject MakeLevel(string name, Transform prefabs, GameObject blob, int side)
        {
            var level = Make(name, prefabs);
            var data = Add<LevelData>(level);
            var elevatorObject = Make("Elevator", level.transform);
            data.elevator = Add<Elevator>(elevatorObject);
            // The speed value is read by Elevator.
            data.elevator.speed = 4;
            Add<CheckPoint>(Make("CheckPoint", elevatorObject.transform, 0, 6));

            // Objects are placed on the elevator in this order: checkpoint at y 6, obstacle 10,
            // colour bonus 14, multiply bonus 18 and finish 24. For side 1 the obstacle sits at x
            // 3; for side -1 it sits at x -3.
            var obstacle = Make("Obstacle", elevatorObject.transform, 3 * side, 10);
            Paint(obstacle, 1);
            // The obstacle's collider is solid, while the two bonuses get trigger colliders
            // through Trigger.
            Add<CircleCollider2D>(obstacle).radius = 1;

            var colorBonus = Make("ColorBonus", elevatorObject.transform, -3 * side, 14);
            // newColor is the bonus's own ColorID, set to colour 1 by Paint.
            Add<BonusColorChange>(colorBonus).newColor = Paint(colorBonus, 1);
            Trigger(colorBonus);

            var multiplyBonus = Make("MultiplyBonus", elevatorObject.transform, 3 * side, 18);
            Add<BonusMultiply>(multiplyBonus).multiply = 2;
            Trigger(multiplyBonus);

            var finish = Make("[Finish]", elevatorObject.transform, 0, 24);
            // The Roof sits at 24 + 4 = 28 above the Elevator's origin.
            Add<FinishObject>(finish).Roof = Make("Roof", finish.transform, 0, 4).transform;

            // playerRoot is a child of the level, not of the Elevator, so the blobs do not move
            // with it.
            data.playerRoot = Make("Players", level.transform, 0, 3).transform;
            for (int i = -1; i <= 1; i++)
            {
                // i runs -1, 0, 1, which places three copies named Blob(Clone) at x -0.8, 0 and
                // 0.8.
                Object.Instantiate(blob, data.playerRoot).transform.localPosition = new Vector3(i * 0.8f, 0);
            }
            return level;
        }

        private static AbstractWindow MakeGameOver(Transform prefabs)
        {
            var window = Make("GameOver", prefabs);
            var screen = Add<GameOverScreen>(window);
            // Each name must be a private field of GameOverScreen. These are the fields the engine
            // would normally fill from the scene.
            Serialize(screen, "scoreText", Label<Text>("ScoreValue", window.transform, 270, 700, ""));
            Serialize(screen, "recordText", Label<Text>("Record", window.transform, 270, 650, ""));
            Serialize(screen, "timerRewardText", Label<TextMeshProUGUI>("Timer", window.transform, 270, 500, ""));
            Serialize(screen, "timerRewardSlider", Add<Image>(Make("TimerFill", window.transform, 270, 480)));
            Serialize(screen, "showRewardBtn", MakeButton("Revive", window.transform, 270, 400));
            Serialize(screen, "restartLevelBtn", MakeButton("Restart", window.transform, 270, 300));
            return screen;
        }

        private static AbstractWindow MakeGameFinish(Transform prefabs)
        {
            var window = Make("GameFinish", prefabs);
            Label<Text>("Congratulations", window.transform, 270, 600, "Every level is complete!");
            return Add<GameFinishScreen>(window);
        }

        /// <summary>
        /// The consent dialog; its text lies on one line from x = 20, 10 pixels a character.
        /// </summary>
        private static AbstractWindow MakeGdpr(Transform prefabs)
        {
            var window = Make("GDPR", prefabs);
            var modal = Add<ModalWindow>(window);
            // The dialog text starts at x 20 as the left edge of a single line.
            modal.text = Label<TextMeshProUGUI>("Text", window.transform, 20, 480,
                "We show ads. Read our <link=\"privacy\">Privacy Policy</link> and <link=\"terms\">Terms</link>.");
            modal.yesBtn = MakeButton("Yes", window.transform, 270, 300);
            return modal;
        }

        /// <summary>
        /// The button object carries the given name, which is what a click command looks up. Its
        /// child label, named Label, shows that same name.
        /// </summary>
        private static Button MakeButton(string name, Transform parent, float x, float y)
        {
            var button = Add<Button>(Make(name, parent, x, y));
            Label<TextMeshProUGUI>("Label", button.transform, x, y, name);
            return button;
        }

        /// <summary>
        /// The text is set through a public instance field named text, not a property. A T without
        /// such a field makes GetField return null, and SetValue then throws.
        /// </summary>
        private static T Label<T>(string name, Transform parent, float x, float y, string text) where T : Component
        {
            var label = Add<T>(Make(name, parent, x, y));
            typeof(T).GetField("text").SetValue(label, text);
            return label;
        }

        /// <summary>
        /// Gives the target a ColorID linked to a new SpriteRenderer and returns the ColorID, so
        /// callers can keep it as a reference.
        /// </summary>
        private static ColorID Paint(GameObject target, int colorId)
        {
            var id = Add<ColorID>(target);
            id.colorId = colorId;
            id.sprite = Add<SpriteRenderer>(target);
            return id;
        }

        private static void Trigger(GameObject target)
        {
            var collider = Add<CircleCollider2D>(target);
            collider.isTrigger = true;
        }

        /// <summary>
        /// x and y are local to the parent and z is 0, so a child's position adds to its parent's.
        /// </summary>
        private static GameObject Make(string name, Transform parent, float x = 0, float y = 0)
        {
            var gameObject = new GameObject(name);
            gameObject.transform.parent = parent;
            gameObject.transform.localPosition = new Vector3(x, y);
            return gameObject;
        }

        private static T Add<T>(GameObject gameObject) where T : Component => gameObject.AddComponent<T>();

        /// <summary>
        /// Sets a [SerializeField] field, as the engine does when it loads the scene.
        /// </summary>
        private static void Serialize(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
