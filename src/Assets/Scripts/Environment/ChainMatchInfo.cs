using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hears about the matches of a chain reaction as they happen. A match pulls its objects off the land under them:
/// dead land under a merged object is healed, scoring at the pull-off multiplier, and a match made on dead land counts
/// for the level's goals.
/// </summary>
public static class ChainMatchInfo
{
    /// <summary>
    /// A match leader finished its match and is about to go; its output is made next.
    /// </summary>
    public static void MasterCreatedAMatch( DrawnObject master, string prefabName )
    {
        if ( HealDeadLandUnder( master ) )
        {
            GoalManager.MatchOnDeadLand( master );
        }
    }

    /// <summary>
    /// An object merged into a match leader is dying.
    /// </summary>
    public static void PingFromDyingMatchSlaveInput( DrawnObject slave )
    {
        HealDeadLandUnder( slave );
    }

    /// <summary>
    /// A match made this object; it tries to chain on at its first idle update.
    /// </summary>
    public static void MatchOutputCreated( DrawnObject output )
    {
        // Nothing on the board depends on a new output until it settles.
    }

    /// <summary>
    /// A match output that cannot match at all ends its branch of the chain.
    /// </summary>
    public static void PingFromNonMatchableMatchOutput( DrawnObject output )
    {
        // The output keeps its place; the chain simply goes no further here.
    }

    /// <summary>
    /// A match output found nothing to chain with.
    /// </summary>
    public static void ObjectFailedToChain( DrawnObject output )
    {
        // The output keeps its place; the chain simply goes no further here.
    }

    /// <summary>
    /// A match leader made all its outputs.
    /// </summary>
    public static void MatchLeaderRetired( DrawnObject leader )
    {
        // The leader is already gone from the board; its outputs carry the chain on.
    }

    private static bool HealDeadLandUnder( DrawnObject matchedObject )
    {
        MetaCell metaCell = matchedObject.m_metaCell;
        if ( metaCell == null || metaCell.Anchor == null )
        {
            return false;
        }

        bool healedSomething = false;
        Cell anchor = metaCell.Anchor;

        for ( int x = anchor.XIndex; x < anchor.XIndex + metaCell.m_widthInCells; x++ )
        {
            for ( int y = anchor.YIndex; y < anchor.YIndex + metaCell.m_heightInCells; y++ )
            {
                Cell cell = Singleton<Board>.Instance.GetCell( x, y, false, false );
                if ( cell == null || !cell.Dead || cell.DeathComponent.IsImmune() )
                {
                    continue;
                }

                cell.DeathComponent.InstantHeal( Cell.k_pointMultiplierForHealingDeadTileByPullingObjectFromIt );
                healedSomething = true;
            }
        }

        return healedSomething;
    }
}
