// Stand-in for the Unity engine's 2D physics and renderer components; Engine moves the bodies and sends the contacts.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public float drag;
        public Vector2 velocity;
        internal Vector2? target;

        /// <summary>
        /// Applied at the next physics step; a second call in the same frame replaces the first.
        /// </summary>
        public void MovePosition(Vector2 position) => target = position;

        /// <summary>
        /// A continuous force on a body of mass 1, over one step.
        /// </summary>
        public void AddForce(Vector2 force) => velocity += force * Time.deltaTime;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        public Collision2D(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public GameObject gameObject { get; }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class LineRenderer : Component
    {
        public Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;

        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public Color startColor
            {
                get => system.startColor;
                set => system.startColor = value;
            }
        }
    }
}
