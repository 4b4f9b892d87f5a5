/*
 * One id and color pair, serialized inside ColorAsset's colors list.
 */
using System;
using UnityEngine;

namespace BadBump
{
    [Serializable]
    public class ColorItem
    {
        public int id;
        public Color color;
    }
}
