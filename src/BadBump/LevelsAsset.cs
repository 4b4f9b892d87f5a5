/*
 * Asset listing level prefabs in play order; GetLevel returns null past the end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace BadBump
{
    [CreateAssetMenu(fileName = "LevelsAsset", menuName = "Game/LevelAsset")]
    public class LevelsAsset : ScriptableObject
    {
        public List<GameObject> levels;

        /// <summary>
        /// Indices at or beyond the count give null, e.g. index 3 of a three-level list.
        /// </summary>
        public GameObject GetLevel(int numLevel)
        {
            if (levels.Count <= numLevel)
            {
                return null;
            }
            return levels[numLevel];
        }
    }
}
