/*
 * Tracks the level's checkpoints and respawns the player from the highest one reached. Start
 * resolves the managers and launches a per-frame coroutine. The coroutine rebuilds the checkpoint
 * list whenever it is empty, drops destroyed entries, and activates each point a player has
 * climbed past. CurrentPoint reads these flags. Rescue uses it to reload the current level, move
 * the new level's elevator to that point and spawn a fresh player there.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BadBump
{
    public class CheckPointManager : AbstractManager
    {
        public List<CheckPoint> checkPoints;
        GameState gameState;
        PoolPlayers poolPlayers;
        LevelManager levelManager;
        PointController pointController;
        /// <summary>
        /// Highest-numbered activated checkpoint, or null when none has been reached; numbering
        /// runs bottom to top, so this is the highest point passed.
        /// </summary>
        public CheckPoint CurrentPoint
        {
            get
            {
                return (from x in checkPoints
                        where x.IsActivated == true
                        orderby x.Num descending
                        select x).FirstOrDefault();
            }
        }
        public override void OnInit()
        {

        }
        void Start()
        {
            gameState = Toolbox.GetManager<GameState>();
            poolPlayers = Toolbox.GetManager<PoolPlayers>();
            levelManager = Toolbox.GetManager<LevelManager>();
            pointController = Toolbox.GetManager<PointController>();

            checkPoints = new List<CheckPoint>();
            FindCheckPoints();
            StartCoroutine(UpdatePoints());
        }
        void OnDestroy()
        {
            
        }
        void FindCheckPoints()
        {
            // Rescans only when the list is empty, which happens at start and after every entry
            // was destroyed with its level; numbers are then given from 1 upward by ascending
            // world height, so the lowest checkpoint is 1.
            if (checkPoints.Count == 0)
            {
                checkPoints = (from x in FindObjectsOfType<CheckPoint>()
                               orderby x.transform.position.y
                               select x).ToList();
                for (int i = 0; i < checkPoints.Count; i++)
                {
                    checkPoints[i].Num = i + 1;
                }
               
            }
        }
        IEnumerator UpdatePoints()
        {
            while (true)
            {
                FindCheckPoints();
                UpdateCheckPoints();
                yield return null;
            }
        }
        void UpdateCheckPoints()
        {
            if (checkPoints.Count > 0)
            {
                // Unity's overloaded null check drops checkpoints destroyed with an old level;
                // once all are gone, the next FindCheckPoints pass picks up the new level's
                // checkpoints.
                checkPoints.RemoveAll(x => x == null);
            }
            foreach (var point in checkPoints)
            {
                if (point.IsActivated == false)
                {
                    // A point activates once any player is strictly above it, and nothing here
                    // deactivates it again.
                    point.IsActivated = poolPlayers.GetPlayers().Count(x => x.transform.position.y > point.transform.position.y) > 0;
                }
            }
        }
        /// <summary>
        /// Activates every checkpoint numbered up to maxNum, e.g. maxNum 2 marks points 1 and 2.
        /// </summary>
        void AtivatePoints(int maxNum)
        {
            foreach (var point in checkPoints)
            {
                if (point.Num <= maxNum)
                {
                    point.IsActivated = true;
                }
            }
        }
        public void Rescue()
        {
            if (CurrentPoint != null)
            {
                // Elevator offset derived from the checkpoint's local height: local y 20 gives -20
                // + 3 = -17.
                var position = -CurrentPoint.transform.localPosition.y + 3;
                if (levelManager.CurrentLevel != null)
                {
                    levelManager.CurrentLevel.elevator.ToPosition(position);
                }
                // The world height is read before LoadCurrentLevel destroys the level that holds
                // this checkpoint.
                var positionCurrentPoint = CurrentPoint.transform.position.y;
                var level = levelManager.LoadCurrentLevel();
                levelManager.RemovePlayers();
                if (level != null)
                {
                    level.elevator.ToPosition(position);
                }
                // The pointer is parked and the new player spawned at the checkpoint's old world
                // height.
                pointController.ParkingTo(positionCurrentPoint);
                levelManager.SpawnPlayer(positionCurrentPoint);
            }
        }
    }
}
