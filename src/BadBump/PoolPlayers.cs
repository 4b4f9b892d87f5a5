/*
 * Registry of live players with a reactive count and the last chosen color. Count changes notify
 * subscribers such as GameState.CheckGameOver. GetPlayers returns the list itself, so callers see
 * later additions and removals.
 */
using System.Collections.Generic;
using MibeRix.Melravex.React;
using UnityEngine;

namespace BadBump
{
    public class PoolPlayers : AbstractManager
    {
        List<GameObject> players;
        public ReactProperty<int> CountPlayers;
        public int lastColor = 0;
        void Awake()
        {
            players = new List<GameObject>();
            CountPlayers = new ReactProperty<int>();
        }
        public void AddPlayer(GameObject player)
        {
            players.Add(player);
            CountPlayers.Value++;
        }
        public void RemovePlayer(GameObject player)
        {
            players.Remove(player);
            CountPlayers.Value--;
        }
        public void SetColor(int color)
        {
            lastColor = color;
        }
        public List<GameObject> GetPlayers()
        {
            return players;
        }
        public override void OnInit()
        {

        }
    }
}
