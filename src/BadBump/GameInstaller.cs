/*
 * Registers PercentLevelHandles as a binding so GameState and GameOverScreen can fetch it from
 * Toolbox.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BadBump
{
    public class GameInstaller : AbstractInstaller
    {
        public override void Init()
        {
            containers = new List<object>();

            this.AddBind<PercentLevelHandles>();
        }
    }
}
