/*
 * Marks a scene object as a checkpoint with its order number and activation flag.
 */
using UnityEngine;

namespace BadBump
{
    public class CheckPoint : MonoBehaviour
    {
        public int Num;
        public bool IsActivated;
    }
}
