/*
 * Per-object color state: SetColor paints the SpriteRenderer and records the color and id. Player
 * objects register with PoolPlayers in Awake, report color changes to it, and unregister in
 * OnDestroy.
 */
using UnityEngine;

namespace BadBump
{
    public class ColorID : MonoBehaviour
    {
        public SpriteRenderer sprite;
        public int colorId;
        public Color color;
        public bool isPlayer;

        PoolPlayers poolPlayers;

        private void Awake()
        {
            // isPlayer must already be set when Awake runs; setting it later never registers the
            // object, and poolPlayers then stays null, which SetColor and OnDestroy check.
            if (isPlayer)
            {
                poolPlayers = Toolbox.GetManager<PoolPlayers>();
                poolPlayers.AddPlayer(gameObject);
            }            
        }

        public void Start()
        {
            Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
            
            if (rigidbody != null)
            {
                rigidbody.drag = 0.5f;
            }
        }

        public void SetColor(Color color, int colorId)
        {
            if (sprite == null)
            {
                sprite = GetComponent<SpriteRenderer>();
            }

            sprite.color = color;
            this.color = color;
            this.colorId = colorId;
            
            if (isPlayer && poolPlayers != null)
            {
                poolPlayers.SetColor(colorId);    
            }
        }

        private void OnDestroy()
        {
            if (isPlayer && poolPlayers != null)
            {
                poolPlayers.RemovePlayer(gameObject);
            }
        }
    }
}
