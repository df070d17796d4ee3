namespace BrataRen.MergeDragons
{
	// The challenge level 2 variant setting, less one.
	public enum ChallengeLevelV2VariantID
	{
		Variant2_Normal
	}
}
