using System.Collections.Generic;

/// <summary>
/// Orders the objects that can be taken home from a level: by department first (dragons, then everything else),
/// then by chain, highest in the chain first.
/// </summary>
public class Comparer_SortForTakeHomeFromLevel : IComparer<DrawnObject>
{
    public int Compare( DrawnObject a, DrawnObject b )
    {
        if ( a.IsAMonster != b.IsAMonster )
        {
            return a.IsAMonster ? -1 : 1;
        }

        int byChain = string.Compare( a.Definition.EnglishChainName, b.Definition.EnglishChainName, System.StringComparison.Ordinal );
        if ( byChain != 0 )
        {
            return byChain;
        }

        if ( a.Definition.ChainPosition != b.Definition.ChainPosition )
        {
            return b.Definition.ChainPosition - a.Definition.ChainPosition;
        }

        return string.Compare( a.Definition.PrefabName, b.Definition.PrefabName, System.StringComparison.Ordinal );
    }
}
