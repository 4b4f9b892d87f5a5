/*
 * Scrolls a level downward while play runs and pins it once the finish roof reaches the top of the
 * view. Each frame the level moves down by speed times delta time, and the distance is added up in
 * position. Every whole unit crossed adds one point to Score. ToPosition lets CheckPointManager
 * jump the level to a given offset and applies the same roof clamp.
 */
using UnityEngine;

namespace BadBump
{
    public class Elevator : MonoBehaviour
    {
        public float speed;
        public float position;
        [SerializeField]
        int oldPosition;
        GameState gameState;
        FinishObject finishObject;

        void Start()
        {
            gameState = Toolbox.GetManager<GameState>();
            finishObject = GetComponentInChildren<FinishObject>();
        }
        void Update()
        {
            // The level scrolls only while the level is unpaused, not complete, and the roof is
            // still above the top of the view.
            bool isUp = gameState.IsPauseLevel.Value == false && !gameState.IsCompleteLevel.Value &&
                finishObject.Roof.position.y > Camera.main.orthographicSize;
            if (isUp)
            {
                position += (Vector3.up * speed * Time.deltaTime).y;
                transform.position += -Vector3.up * (speed * Time.deltaTime);
                // Score rises once per whole unit scrolled: at speed 2, position passes 1.0 after
                // half a second and adds one point.
                if (oldPosition < (int)position)
                {
                    oldPosition = (int)position;
                    Score.Instance.AddScore(1);
                }
            }
            else
            {
                // Clamp: with finish local y 50, roof local y 2 and orthographic size 5, pos = -50
                // + 10 - 2 = -42; x is also reset to 0.
                if (finishObject.Roof.position.y <= Camera.main.orthographicSize)
                {
                    var pos = -finishObject.transform.localPosition.y + (Camera.main.orthographicSize * 2) - finishObject.Roof.localPosition.y;
                    transform.localPosition = new Vector3(0, pos);
                }
            }
        }
        public void ToPosition(float newPosition)
        {
            // The finish is looked up again because this can run on a newly instantiated level
            // before its Start.
            finishObject = GetComponentInChildren<FinishObject>();
            transform.localPosition = new Vector3(transform.localPosition.x, newPosition, transform.localPosition.z);
            if (finishObject.Roof.position.y <= Camera.main.orthographicSize)
            {
                var pos = -finishObject.transform.localPosition.y + (Camera.main.orthographicSize * 2) - finishObject.Roof.localPosition.y;
                transform.localPosition = new Vector3(0, pos);
            }
        }
    }
}
