/*
 * Marks a level's finish and exposes the roof transform that Elevator clamps against.
 */
using UnityEngine;

namespace BadBump
{
    public class FinishObject : MonoBehaviour
    {
        public Transform Roof;
    }
}
