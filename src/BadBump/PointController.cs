/*
 * Moves its own transform to a fixed parking point, or to a given height at x 0 during checkpoint
 * rescue.
 */
using UnityEngine;

namespace BadBump
{
    public class PointController : AbstractManager
    {
        public Transform parkingPointController;
        public override void OnInit()
        {

        }
        public void Parking()
        {
            transform.position = parkingPointController.position;
        }
        public void ParkingTo(float position)
        {
            transform.position = new Vector3(0, position);
        }
    }
}
