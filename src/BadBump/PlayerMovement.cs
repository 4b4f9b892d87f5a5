/*
 * Steers a player body toward the shared pointer position broadcast by MouseControl. OnMousePush
 * stores the target. While play runs, Update moves the rigidbody toward it at up to maxSpeed,
 * slowing inside two units, and draws a line from body to target. After completion, while
 * unpaused, it pushes the body toward the finish with force until the body reaches the finish's
 * height. Handlers are added in Start and removed in OnDestroy, so destroyed players stop
 * receiving events.
 */
using UnityEngine;
using Tools;
namespace BadBump
{
    public class PlayerMovement : MonoBehaviour
    {
        Vector2 _diff;
        Vector2 _direction;
        Vector3 _mousePosition;
        public bool isMovement = false;
        Rigidbody2D _rig;
        GameState gameState;
        [SerializeField]
        private GameObject eye;
        private Vector2 currentSpeed;
        private const float SLOWDOWN_DISTANCE_MAX = 2f;
        [SerializeField]
        private LineRenderer lineRenderer;
        private float maxSpeed = 10f;
        private bool isMousePositionChange;
        void Start()
        {
            // Integer Random.Range excludes its upper bound, so maxSpeed becomes 9 or 10.
            maxSpeed = maxSpeed + UnityEngine.Random.Range(-1,1);
            _rig = GetComponent<Rigidbody2D>();
            MouseControl.Instance.OnMousePush += OnMousePush;
            MouseControl.Instance.OnMouseRelease += OnMouseRelease;
            gameState = Toolbox.GetManager<GameState>();
        }

        void OnDestroy()
        {
            MouseControl.Instance.OnMousePush -= OnMousePush;
            MouseControl.Instance.OnMouseRelease -= OnMouseRelease;
        }

        void OnMousePush(Vector3 position, float radius)
        {
            // The stored target starts at the zero vector, so bodies head toward the origin until
            // the first push.
            isMousePositionChange = !position.Equals(_mousePosition);
            if (isMousePositionChange == true)
            {
                _mousePosition = position;
            }
            isMovement = true;
        }

        /// <summary>
        /// Returns a point uniformly spread over the sphere surface: theta is a uniform azimuth,
        /// and acos(2u - 1) spreads the polar angle so areas near the poles are not over-sampled.
        /// </summary>
        Vector3 RandomSpherePoint(Vector3 position, float radius)
        {
            float u1 = Random.Range(0f, 1f);
            float u2 = Random.Range(0f, 1f);

            float theta = 2 * Mathf.PI * u1;
            float phi = Mathf.Acos(2 * u2 - 1);

            float x = position.x + radius * Mathf.Sin(phi) * Mathf.Cos(theta);
            float y = position.y + radius * Mathf.Sin(phi) * Mathf.Sin(theta);
            float z = position.z + radius * Mathf.Cos(phi);
            return new Vector3(x, y, z);
        }
        void OnMouseRelease(Vector3 position)
        {
            isMovement = false;
        }
        
        void Update()
        {
            if (gameState.IsPauseLevel.Value == false && gameState.IsCompleteLevel.Value == false)
            {
                Vector3 position = transform.position;
                _diff = _mousePosition.To2D() - position.To2D();
                _direction = _diff.normalized;

                // Inside two units speed scales linearly: one unit away gives half of maxSpeed, so
                // 10 becomes 5 units per second.
                float slowdown = (_diff.magnitude < SLOWDOWN_DISTANCE_MAX) ?
                                _diff.magnitude / SLOWDOWN_DISTANCE_MAX :
                                1;
                currentSpeed = _direction * maxSpeed * slowdown;
                _rig.MovePosition(position.To2D() + currentSpeed * Time.deltaTime);
                lineRenderer.SetPosition(0, position);
                lineRenderer.SetPosition(1, _mousePosition);

                _rig.MovePosition(position.To2D() + currentSpeed * Time.deltaTime);
            }
            else if (gameState.IsPauseLevel.Value == false && gameState.IsCompleteLevel.Value == true)
            {
                _diff = (Vector2)(gameState.FinishObject.transform.position - transform.position);
                _direction = _diff.normalized;

                float slowdown = (_diff.magnitude < SLOWDOWN_DISTANCE_MAX) ?
                                _diff.magnitude / SLOWDOWN_DISTANCE_MAX :
                                1;
                currentSpeed = _direction * maxSpeed * slowdown;
                // The push stops once the body is level with or above the finish.
                if (transform.position.y < gameState.FinishObject.transform.position.y)
                {
                    _rig.AddForce(currentSpeed * Time.deltaTime * 100);
                }
            }
        }
    }
}
