// In order: states before PlayVFX have not shown the effect yet.
public enum NeighborHealStateID
{
	NotHealed,
	CountDownBeforeVFX,
	PlayVFX,
	CountDownToHeal,
	Done
}
