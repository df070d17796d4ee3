using UnityEngine;


// DragonData:
// This class defines a generic being in the game. Beings are items in the world that can move around autonomously.
// Beings may have more sophisticated movment styles and other attributes based on the sub-classed version of BeingDefition

public abstract class BeingDefinition : MatchObjectDefinition
{
	/// <summary>
	/// Multiplier on WalkSpeed while wandering; a walk speed of 2 becomes 1.3.
	/// </summary>
	public const float k_WanderSpeedFactor					= 0.65f;
	
	public float 		WalkSpeed;
	public float 		FastSpeed;
	public float CarrySpeed;
	public int InteractionRange;
}
