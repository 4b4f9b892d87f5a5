/*
 * Pickup that, when a player-flagged ColorID enters its trigger, recolors every player ColorID in
 * the scene to newColor's colorId through ColorResolver, then destroys itself.
 */
using System.Linq;
using UnityEngine;

namespace BadBump
{
    public class BonusColorChange : MonoBehaviour
    {
        public ColorID newColor;

        private void OnTriggerEnter2D(Collider2D collider)
        {
            ColorID c = collider.GetComponent<ColorID>();

            if (c != null && c.isPlayer)
            {
                FindObjectsOfType<ColorID>().Where(x => x.isPlayer).ToList().ForEach(x =>
                {
                    ColorResolver.Instance.SwapColor(x, newColor.colorId);
                });

                Destroy(gameObject);
            }

        }
    }
}
