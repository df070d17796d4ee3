/*
 * Names the four states a victory chest can be in.
 */
using I2.Loc;
using UnityEngine;

namespace BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory
{
    public enum VictoryChestState
    {
        Empty,
        Locked,
        Unlocking,
        Ready
    }
}
