// In rising order; Rare and above get rays, and each step above Uncommon one more "!" on the label.
public enum RarityID
{
	None = 0,
	Common = 1,
	Uncommon = 2,
	Rare = 3,
	Epic = 4,
	Legendary = 5,
	Mythical = 6
}
