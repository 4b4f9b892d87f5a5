/*
 * Tests of the game-over flow: losing every blob, then the screen with score, record and
 * countdown, its Restart button, the rewarded revive, an ad closed early, and the case where no ad
 * can be shown. Each fact starts the app on the fresh save that GameTest provides, drives it with
 * Run script lines, and then checks analytics events, UI texts and the blob pool. Three of the
 * four facts share LoseAfterTheCheckpoint, so they all begin at the same game-over screen.
 */
using System.Linq;
using BadBump;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class GameOverTests : GameTest
    {
        /// <summary>
        /// The pool's live counter, not the number of blob objects; the facts expect 0 after a loss
        /// and 3 once a full level restarts.
        /// </summary>
        private static int BlobCount => Manager<PoolPlayers>().CountPlayers.Value;

        /// <summary>
        /// Past the checkpoint, the blobs are steered into the obstacle of another colour; 2 s later the run is over.
        /// </summary>
        private static void LoseAfterTheCheckpoint()
        {
            Run("down 270 480", "move 414 480", "frames 100");
            // All blobs must be gone while the pointer is still held; releasing and running the
            // 110 frames afterwards is what brings up the screen.
            Assert.Equal(0, BlobCount);
            Run("up", "frames 110");
        }

        [Fact]
        public void TheGameOverScreenShowsScoreRecordAndCountdownAndItsRestartAppearsAfterTwoSeconds()
        {
            Program.Start();
            // A record of 2 lies below any score this run reaches, so the screen shows the old
            // record and the saved value is replaced by the new score.
            BaseSingltone<RecordVariable>.Instance.Value = 2;
            Run("down 270 480", "move 414 480", "frames 100");
            // The first particle system found is the burst from the lost blobs; it takes palette
            // colour 0, the colour the blobs start with.
            var burst = Object.FindObjectsOfType<ParticleSystem>().First();
            Assert.Equal(ColorResolver.Instance.colorAsset.GetColor(0), burst.startColor);
            Run("up", "frames 110");

            int score = Score.Instance.score;
            Assert.True(score > 2);
            Assert.Contains("game_over", Events);
            Assert.NotNull(GameObject.Find("GameOver(Clone)"));
            Assert.Equal(score.ToString(), Find<Text>("ScoreValue").text);
            Assert.Equal("Record :2", Find<Text>("Record").text);
            Assert.Equal(score, BaseSingltone<RecordVariable>.Instance.Value);
            // The countdown shows whole seconds, so the text must parse as an int; Restart is not
            // shown yet at this point.
            Assert.InRange(int.Parse(Find<TMPro.TMP_Text>("Timer").text), 6, 8);
            Assert.Null(GameObject.Find("Restart"));

            // After 100 more frames the Restart button exists and can be clicked; the level then
            // reloads with three blobs and an interstitial reports GameOver as its entry point.
            Run("frames 100", "click Restart", "frames 2");

            Assert.Null(GameObject.Find("GameOver(Clone)"));
            Assert.Equal(3, BlobCount);
            Assert.Equal("GameOver", LastEvent("Interstitial_video_start")["ad_entry_point"]);
        }

        [Fact]
        public void AWatchedRewardedAdRevivesOneBlobAtTheCheckpoint()
        {
            Program.Start();
            // A record of 100 is above the score reached, so a revive must leave the record
            // unchanged.
            BaseSingltone<RecordVariable>.Instance.Value = 100;
            LoseAfterTheCheckpoint();
            Assert.Equal("Record :100", Find<Text>("Record").text);

            Run("click Revive", "frames 2");

            Assert.Contains("click_revival", Events);
            Assert.Contains("rewarded_video_start", Events);
            Assert.Equal(100, BaseSingltone<RecordVariable>.Instance.Value);
            Assert.Null(GameObject.Find("GameOver(Clone)"));
            Assert.Equal(1, BlobCount);
            // The single revived blob sits at the checkpoint height of -7, compared to 3 decimal
            // places.
            Assert.Equal(-7f, Manager<PoolPlayers>().GetPlayers()[0].transform.position.y, 3);
            // The revived level waits paused: 600 frames do not unpause it, but a press does, and
            // the blob count stays at 1.
            Assert.True(Manager<GameState>().IsPauseLevel.Value);
            Run("frames 600", "down 270 480", "frames 10");
            Assert.False(Manager<GameState>().IsPauseLevel.Value);
            Assert.Equal(1, BlobCount);
        }

        [Fact]
        public void ARewardedAdClosedEarlyRestartsTheLevel()
        {
            Program.Start();
            LoseAfterTheCheckpoint();

            // The rewarded video is skipped before Revive is clicked, so there is no revive: the
            // game reloads Level1 with a full pool of three.
            Run("ads skip", "click Revive", "frames 2");

            Assert.Null(GameObject.Find("GameOver(Clone)"));
            Assert.Equal(3, BlobCount);
            Assert.Equal("Level1(Clone)", Manager<LevelManager>().CurrentLevel.name);
        }

        [Fact]
        public void WithNoAdPossibleTheGameOverScreenRestartsAtOnce()
        {
            Program.Start();
            // Raising this ad setting to 1000 leaves no ad to offer, and the screen then closes
            // within two frames without any click.
            MibeRix.Minonia.Ad.adSettings.TrasholdLastShow = 1000;
            LoseAfterTheCheckpoint();

            Run("frames 2");

            Assert.Null(GameObject.Find("GameOver(Clone)"));
            Assert.Equal(3, BlobCount);
        }
    }
}
