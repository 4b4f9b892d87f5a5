/*
 * Play tests of the level loop: a press starts the level, the view scrolls and scores, the palette
 * colours the objects, bonuses recolour or multiply the blobs, losing restarts the level, and
 * finishing moves on and saves progress. The facts steer play only through Run lines of pointer
 * input and frame counts, then read state through the manager lookup, the score singleton, named
 * objects and recorded analytics events. One fact calls Restart to check that completed levels
 * survive a new start on the same save, and the last builds the startup by hand so the level list
 * can be grown first.
 */
using System.Linq;
using BadBump;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class PlayTests : GameTest
    {
        /// <summary>
        /// Maps a colour id to the colour of the shared palette asset, which the colour assertions
        /// compare against.
        /// </summary>
        private static Color Palette(int id) => ColorResolver.Instance.colorAsset.GetColor(id);
        /// <summary>
        /// The ColorID component of each pooled blob, holding the blob's colour id and sprite.
        /// </summary>
        private static ColorID[] Blobs => Manager<PoolPlayers>().GetPlayers().Select(p => p.GetComponent<ColorID>()).ToArray();

        [Fact]
        public void APressStartsTheLevelWhichScrollsToItsRoofScoringEachUnit()
        {
            Program.Start();
            Run("frames 10");
            // Ten frames without a press leave the score at 0.
            Assert.Equal(0, Score.Instance.score);

            Run("down 270 480", "frames 150");

            Assert.Contains("start_level", Events);
            Assert.False(Manager<GameState>().IsPauseLevel.Value);
            Assert.Null(GameObject.Find("MicroTutorial"));
            // The score reaches 8 and then stays at 8 after 100 more frames, so scoring stops at
            // the roof.
            Assert.Equal(8, Score.Instance.score);
            Assert.Equal("8", Find<Text>("Score").text);
            Assert.InRange(Find<Image>("Progress").fillAmount, 0.2f, 1f);
            // All blobs stay near a height of -6 while the level scrolls.
            Assert.All(Blobs, b => Assert.InRange(b.transform.position.y, -6.5f, -5.5f));
            Run("frames 100");
            Assert.Equal(8, Score.Instance.score);
        }

        [Fact]
        public void ThePaletteColoursEveryObjectAndTheColourBonusRecoloursAllBlobs()
        {
            Program.Start();
            var obstacle = GameObject.Find("Obstacle").GetComponent<SpriteRenderer>();
            // Obstacles take palette colour 1 and the blobs colour 0, so the two start out
            // differing.
            Assert.Equal(Palette(1), obstacle.color);
            Assert.All(Blobs, b => Assert.Equal(Palette(0), b.sprite.color));

            // The drag steers the blobs into the colour bonus; afterwards all three carry colour
            // id 1 and its palette colour, and the bonus object is gone.
            Run("down 270 480", "move 126 576", "frames 100");

            Assert.Equal(3, Blobs.Length);
            Assert.All(Blobs, b => Assert.Equal((1, Palette(1)), (b.colorId, b.sprite.color)));
            Assert.Null(GameObject.Find("ColorBonus"));
        }

        [Fact]
        public void TheMultiplyBonusAddsCopiesThatJoinThePool()
        {
            Program.Start();
            Run("down 270 480", "frames 150", "move 414 768", "frames 50");

            var pool = Manager<PoolPlayers>();
            // Copies from the bonus bring the count to at least 5, and the counter matches the
            // pool's list of players.
            Assert.True(pool.CountPlayers.Value >= 5);
            Assert.Equal(pool.CountPlayers.Value, pool.GetPlayers().Count);
            Assert.Null(GameObject.Find("MultiplyBonus"));
        }

        [Fact]
        public void BlobsFallingBelowTheFloorBurstAndTheLevelRestartsWithoutACheckpoint()
        {
            Program.Start();
            Run("down 270 960", "move 270 0", "frames 80");
            Assert.Equal(0, Manager<PoolPlayers>().CountPlayers.Value);
            Assert.NotNull(GameObject.Find("Burst(Clone)"));

            Run("up", "frames 100");

            // Losing before any checkpoint gives a run_percent of 0, and the level restarts paused
            // with three blobs and no window open.
            Assert.Equal(0, LastEvent("game_over")["run_percent"]);
            Assert.Equal(3, Manager<PoolPlayers>().CountPlayers.Value);
            Assert.Empty(Object.FindObjectsOfType<AbstractWindow>());
            Assert.True(Manager<GameState>().IsPauseLevel.Value);
        }

        [Fact]
        public void FinishingLoadsTheNextLevelSavesProgressAndEndsWithTheFinishScreen()
        {
            Program.Start();
            Run("down 270 200", "move 270 900", "frames 260");

            // One level has been completed, Level2 is loaded and an interstitial reports NextLevel
            // as its entry point.
            Assert.Equal(1, BaseSingltone<CompletedLevelVariable>.Instance.Value);
            Assert.Equal("Level2(Clone)", Manager<LevelManager>().CurrentLevel.name);
            Assert.Equal("NextLevel", LastEvent("Interstitial_video_start")["ad_entry_point"]);

            // A new start on the same save must load Level2 again, so the count of completed
            // levels persists.
            Restart();
            Assert.Equal("Level2(Clone)", Manager<LevelManager>().CurrentLevel.name);
            Run("down 270 200", "move 270 900", "frames 260");

            Assert.Equal(2, BaseSingltone<CompletedLevelVariable>.Instance.Value);
            Assert.NotNull(GameObject.Find("GameFinish(Clone)"));
            // Finishing the first two levels never reports tutorial completion.
            Assert.DoesNotContain("fb_mobile_tutorial_completion", Output.ToString());
        }

        [Fact]
        public void FinishingFromLevelFiveOnReportsTheTutorialComplete()
        {
            // The save is set to five completed levels before the SDK starts, and startup runs by
            // hand instead of Program.Start so the level list can be changed before play.
            BaseSingltone<CompletedLevelVariable>.Instance.Value = 5;
            MibeRix.Melravex.ManagerSystem.StaticInstallerSDK.Init();
            Engine.RunFrame();
            GameScene.Build();
            var levels = Toolbox.Instance.GetSriptableObject<LevelsAsset>().levels;
            // Pads the level list with five copies of the first level, so a level exists for a
            // save that is five levels in.
            levels.AddRange(Enumerable.Repeat(levels[0], 5));
            Run("frames 1", "down 270 200", "move 270 900", "frames 260");

            // Finishing raises the count from 5 to 6, and that finish reports tutorial completion.
            Assert.Equal(6, BaseSingltone<CompletedLevelVariable>.Instance.Value);
            Assert.Contains("fb_mobile_tutorial_completion", Output.ToString());
        }
    }
}
