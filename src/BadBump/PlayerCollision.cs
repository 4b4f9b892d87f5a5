/*
 * Destroys its object when it touches a ColorID of another color whose isPlayer flag differs,
 * unless the level is complete, and also when it falls below world y -18.
 */
using UnityEngine;

namespace BadBump
{
    public class PlayerCollision : MonoBehaviour
    {
        ColorID myId;
        GameState gameState;
        void Start()
        {
            myId = GetComponent<ColorID>();
            gameState = Toolbox.GetManager<GameState>();
        }
        void OnCollisionEnter2D(Collision2D collision)
        {
            if (gameState.IsCompleteLevel.Value == false)
            {
                ColorID id = collision.gameObject.GetComponent<ColorID>();
                // Same-color contacts, and contacts between objects with equal isPlayer flags, are
                // ignored.
                if (id != null && id.colorId != myId.colorId && id.isPlayer != myId.isPlayer)
                {
                    Destroy(gameObject);
                }
            }
        }
        void Update()
        {
            if (transform.position.y < -18)
            {
                Destroy(gameObject);
            }
        }
    }
}
