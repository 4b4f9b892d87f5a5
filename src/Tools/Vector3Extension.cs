/*
 * Extension that drops a Vector3's z, keeping x and y as a Vector2.
 */
using UnityEngine;

namespace Tools
{
    public static class Vector3Extension
    {
        public static Vector2 To2D(this Vector3 vector)
        {
            return new Vector2(vector.x, vector.y);
        }
    }
}
