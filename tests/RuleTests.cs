/*
 * Checks the game rules through the running scene after Program.Start, plus one check of
 * ReactProperty on its own: checkpoint numbering and selection, level lookup past either end of
 * the list, the progress percentage from the blob nearest the finish, and when a filtered property
 * notifies. Each test changes scene objects directly and then reads the managers back.
 */
using System.Collections.Generic;
using System.Linq;
using BadBump;
using Example;
using MibeRix.Melravex.React;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RuleTests : GameTest
    {
        [Fact]
        public void CheckpointsAreNumberedBottomUpAndTheHighestPassedIsCurrent()
        {
            Program.Start();
            var manager = Manager<CheckPointManager>();
            Assert.Null(manager.CurrentPoint);
            var elevator = Manager<LevelManager>().CurrentLevel.elevator.transform;
            // Three checkpoints are added under the elevator, deliberately out of height order;
            // the sorted result below shows the level already had one at local y 6.
            foreach (var y in new[] { 20f, 1f, 2f })
            {
                var point = new GameObject("Extra");
                point.transform.parent = elevator;
                point.transform.localPosition = new Vector3(0, y);
                point.AddComponent<CheckPoint>();
            }
            // Clearing the list makes the next frame rebuild it from the scene, so the added
            // points are picked up and numbered 1 to 4 from lowest to highest local y.
            manager.checkPoints.Clear();
            Program.Frames(1);

            Assert.Equal(new[] { 1, 2, 3, 4 }, manager.checkPoints.Select(p => p.Num));
            Assert.Equal(new[] { 1f, 2f, 6f, 20f }, manager.checkPoints.Select(p => p.transform.localPosition.y));
            Assert.Equal(2, manager.CurrentPoint.Num);
            // Index 3 is the highest point (y 20); activating it makes it current even though
            // lower points stay activated.
            manager.checkPoints[3].IsActivated = true;
            Assert.Equal(4, manager.CurrentPoint.Num);
        }

        [Fact]
        public void LevelsOutsideTheListAreNullAndTheNextLevelAdvancesAnyway()
        {
            Program.Start();
            var levels = Manager<LevelManager>();

            // Only two levels exist: indexes -1 and 2 both give null, and index 1 is the second
            // level.
            Assert.Null(levels.GetLevel(-1));
            Assert.Null(levels.GetLevel(2));
            Assert.Equal("Level2", levels.GetLevel(1).name);
            levels.currentLevelNum = 1;
            // GetNextLevel returns null past the end but still increments currentLevelNum from 1
            // to 2.
            Assert.Null(levels.GetNextLevel());
            Assert.Equal(2, levels.currentLevelNum);
        }

        [Fact]
        public void PercentsFollowTheBlobNearestTheFinishAndRoundDownToTens()
        {
            Program.Start();
            var percents = Toolbox.Instance.GetBind<PercentLevelHandles>();
            var finish = GameObject.Find("[Finish]").transform.position;
            var blobs = Manager<PoolPlayers>().GetPlayers();

            // Puts one blob 24 * 0.33 - 3 = 4.92 units below the finish; that reads as 67 percent,
            // and rounding down to tens gives 60.
            blobs[0].transform.position = finish - new Vector3(0, 24 * 0.33f - 3);
            Assert.Equal(67, percents.GetPercents());
            Assert.Equal(60, percents.GetPercents10());
            // With every blob 33 units below, the value goes negative (-50); it is already a
            // multiple of ten, so both getters agree.
            blobs.ForEach(b => b.transform.position = finish - new Vector3(0, 33));
            Assert.Equal(-50, percents.GetPercents());
            Assert.Equal(-50, percents.GetPercents10());
        }

        [Fact]
        public void AReactPropertyNotifiesAtOnceAndOnEveryAcceptedSet()
        {
            var property = new ReactProperty<int>().Where(x => x >= 0);
            var seen = new List<int>();
            // Subscribing delivers the current value 0 at once; then -1 is rejected by the Where
            // filter, so the value stays 3, and setting 3 again still notifies although it is
            // unchanged.
            property.OnChange += seen.Add;

            property.Value = 3;
            property.Value = -1;
            property.Value = 3;

            Assert.Equal(new[] { 0, 3, 3 }, seen);
            Assert.Equal(3, property.Value);
        }
    }
}
