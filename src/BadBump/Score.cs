/*
 * Holds the running score through a static instance; Elevator adds one point per unit scrolled and
 * GameOverScreen displays it.
 */
using UnityEngine;

namespace BadBump
{
    public class Score : MonoBehaviour
    {
        public static Score Instance;
        public int score { get; private set; }
        void Awake()
        {
            Instance = this;
        }
        public void AddScore(int count)
        {
            score += count;
        }
        public void ResetScore()
        {
            score = 0;
        }
    }
}
