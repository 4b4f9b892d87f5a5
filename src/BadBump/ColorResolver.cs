/*
 * Applies palette colors from a ColorAsset to every ColorID in the scene. It does this once at
 * Start and, in the editor while not playing, on every Update, so color index changes show without
 * entering play mode. Awake publishes the instance so LevelManager can color newly spawned players
 * through SwapColor.
 */
using UnityEngine;

namespace BadBump
{
    [ExecuteInEditMode]
    public class ColorResolver : MonoBehaviour
    {
        public static ColorResolver Instance;
        public ColorAsset colorAsset;
        private void Awake()
        {
            Instance = this;
        }
        void Start()
        {
            var colorsId = FindObjectsOfType<ColorID>();
            foreach (var colorId in colorsId)
            {
                Color color = colorAsset.GetColor(colorId.colorId);
                colorId.SetColor(color, colorId.colorId);
            }
        }
        void Update()
        {
            if (Application.isEditor == true && Application.isPlaying == false)
            {
                var colorsId = FindObjectsOfType<ColorID>();
                foreach (var colorId in colorsId)
                {
                    SwapColor(colorId, colorId.colorId);

                }
            }
        }
        /// <summary>
        /// Looks up palette entry numColor and applies it, together with that index, to the
        /// ColorID.
        /// </summary>
        public void SwapColor(ColorID id, int numColor)
        {
            Color stateColor = colorAsset.GetColor(numColor);
            id.SetColor(stateColor, numColor);
        }
    }
}
