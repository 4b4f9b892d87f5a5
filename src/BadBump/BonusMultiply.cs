/*
 * Pickup that, when a player ColorID enters its trigger, spawns multiply copies of that player
 * object, each offset up to 0.1 units on x and y, then destroys itself; a multiply of 0 or less
 * spawns none.
 */
using UnityEngine;

namespace BadBump
{
    public class BonusMultiply : MonoBehaviour
    {
        public int multiply;

        private void OnTriggerEnter2D(Collider2D collider)
        {
            ColorID c = collider.GetComponent<ColorID>();

            if (c != null && c.isPlayer)
            {
                for (int i = 0; i < multiply; i++)
                {
                    Instantiate(c.gameObject, transform.position + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f)), c.transform.rotation);
                }

                Destroy(gameObject);
            }
            
        }
    }
}
