/*
 * Groups definitions sharing a chain name into DiscoveryChain objects kept in a static dictionary.
 * Position 1 creates and registers the chain, so it must be added before later positions.
 */
using UnityEngine;

public class DiscoveryChain 
{
	public static int k_MAX_CHAIN_PLANNED_FOR = 18;

	public int ChainSize;
	public MatchObjectDefinition[] Chain = new MatchObjectDefinition[ k_MAX_CHAIN_PLANNED_FOR ];

	public static UberDictionary<string, DiscoveryChain> DiscoveryChains = new UberDictionary<string, DiscoveryChain>("Discovery Chains", "DiscoveryChain.cs");

	public static DiscoveryChain AddToChain ( MatchObjectDefinition def )
	{
		if( !def.HasChain ) { return null; }

		DiscoveryChain chain;

		// If it's the first in the chain, then add the chain to the master dictionary.
		if( def.ChainPosition == 1 )
		{
			chain = new DiscoveryChain();
			DiscoveryChains.Add( def.EnglishChainName, chain );
		}
		else
		{
			chain = DiscoveryChains[ def.EnglishChainName ];
		}

		chain.Add ( def );

		return chain;
	}

	void Add ( MatchObjectDefinition def )
	{
		// ChainPosition is 1-based and must be 1 to k_MAX_CHAIN_PLANNED_FOR; position 3 lands at
		// index 2.
		Chain[ def.ChainPosition - 1 ] = def;
		// Counts calls, not the highest position filled.
		ChainSize++;
	}
}
