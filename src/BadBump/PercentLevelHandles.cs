/*
 * Estimates level progress as a percentage from the player nearest the finish object, for
 * analytics. GetPercents returns 0 when there is no finish or no players.
 */
using UnityEngine;
using System.Linq;
namespace BadBump
{
    public class PercentLevelHandles
    {
        GameState gameState;
        PoolPlayers poolPlayers;
        TimerManager timer;
        public PercentLevelHandles()
        {
            gameState = Toolbox.GetManager<GameState>();
            poolPlayers = Toolbox.GetManager<PoolPlayers>();
            timer = Toolbox.GetManager<TimerManager>();
        }
        /// <summary>
        /// Rounds down to tens: 73 becomes 70.
        /// </summary>
        public int GetPercents10()
        {
           return Mathf.FloorToInt(GetPercents() / 10f)*10;
        }
        public int GetPercents()
        {
            int percent = 0;
            if (gameState.FinishObject != null && poolPlayers.CountPlayers.Value > 0)
            {
                var players = from x in poolPlayers.GetPlayers()
                              select x.transform.position;
                // Nearest player by 2D distance to the finish.
                var closestPosition = from x in players
                                      orderby Vector2.Distance(gameState.FinishObject.transform.position, x)
                                      select x;
                var minPosition = closestPosition.First();
                // With finish local y 50 and the nearest player 12 units away: 100 - (15 / 50 *
                // 100) = 70; the cast truncates, and distances beyond the local height give
                // negative results.
                percent = 100 - (int)(((gameState.FinishObject.transform.position - minPosition).magnitude + 3) /
                                    gameState.FinishObject.transform.localPosition.y * 100);
            }
            return percent;
        }
    }
}
