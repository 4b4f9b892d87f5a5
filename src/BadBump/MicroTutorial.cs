/*
 * Starts the level through the shared game state on every frame the primary mouse button is held
 * down.
 */
using UnityEngine;

namespace BadBump
{
    public class MicroTutorial : MonoBehaviour
    {
        public void StartLevel()
        {
            GameState.Instance.StartLevel();
        }

        public void Update()
        {
            if (Input.GetMouseButton(0))
                StartLevel();
        }
    }
}
