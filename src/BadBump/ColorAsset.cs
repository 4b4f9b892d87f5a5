/*
 * ScriptableObject table of id and color pairs; GetColor returns the first item whose id matches,
 * so an id missing from colors yields Color.white.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BadBump
{
    [CreateAssetMenu(fileName = "ColorAsset", menuName = "Game/[Create[ Color Asset")]
    public class ColorAsset : ScriptableObject
    {
        public List<ColorItem> colors;

        public Color GetColor(int id)
        {
            if (colors.FirstOrDefault(x => x.id == id) == null)
            {
                return Color.white;
            }

            return colors.FirstOrDefault(x => x.id == id).color;
        }
    }
}
