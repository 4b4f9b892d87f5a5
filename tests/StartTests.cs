/*
 * Checks what a single start produces: the managers, the first level with its three blobs, the
 * level labels, and the micro tutorial with the level paused. It also checks that first_open is
 * reported once across two launches that share one save.
 */
using System.Linq;
using BadBump;
using Example;
using MibeRix.Ads;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void TheSceneLoadsLevelOneWithItsBlobsAndManagers()
        {
            Program.Start();

            Assert.NotNull(Manager<GameState>());
            Assert.NotNull(Manager<WindowManager>());
            Assert.NotNull(MibeRix.Minonia.Ad);
            Assert.Equal("Level1(Clone)", Manager<LevelManager>().CurrentLevel.name);
            Assert.Equal(3, Manager<PoolPlayers>().CountPlayers.Value);
            // The level labels are filled in on the first frame, not during Start.
            Program.Frames(1);
            Assert.Equal("1", Find<TextMeshProUGUI>("LevelCurrent").text);
            Assert.Equal("2", Find<TextMeshProUGUI>("LevelNext").text);
            Assert.NotNull(GameObject.Find("MicroTutorial"));
            Assert.True(Manager<GameState>().IsPauseLevel.Value);
        }

        [Fact]
        public void FirstOpenGoesOutOncePerSave()
        {
            Program.Start();
            // The restart keeps the saved data, so first_open is not sent again and the general
            // launch count reaches 2.
            Restart();
            Run("down 270 480");

            Assert.Single(Events, "first_open");
            Assert.Equal(2, LastEvent("start_level")["launch_count_general"]);
        }
    }
}
