/*
 * Window shown when no further level exists; it ignores its parameters.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BadBump
{
    public class GameFinishScreen : AbstractWindow
    {
        public override void SetParams(ParamsSignal siganl)
        {

        }
    }
}
