/*
 * Asks the shared game state to show the level, passing false.
 */
using UnityEngine;

namespace BadBump
{
    public class StartLevelScreen : MonoBehaviour
    {
        public void ShowLevel()
        {
            GameState.Instance.ShowLevel(false);
        }
    }
}
