/*
 * Defines the fixed rarity tiers, each pairing a RarityID with a localized display name, a text
 * colour and a shadow colour. Rarities holds one shared instance per tier. Labels are styled
 * through FormatRarityLabel, and instances compare by the order of their RarityID values.
 */
using UnityEngine;
using I2.Loc;


public class Rarity {		
   
	public static Color Color_RareGray = new Color( 0.867f, 0.867f, 0.867f);
   	public static Color Color_RareGreen = new Color( 0.486f, 1.000f, 0.745f);
   	public static Color Color_RareBlue = new Color( 0.09f, 0.00f, 1.000f);
   	public static Color Color_RareOrange = new Color( 1.000f, 0.473f, 0.00f);
   	public static Color Color_RareYellow = new Color( 1.000f, 0.890f, 0.00f);
   	public static Color Color_RarePink = new Color( 1.000f, 0.375f, 0.79f);
    public static Color Color_RareWhiteBG = new Color( .863f, .863f, .863f, .557f);
    public static Color Color_RareBlackBG = new Color( 0, 0, 0, .554f);

	public RarityID Rareness;
	public string Name;
	public Color TextColor;
	public Color TextShadowColor;	

    /// <summary>
    /// Lookup from RarityID to its shared Rarity; each Name holds the localized string returned
    /// when this table is built. Rare is the only tier with the light shadow background.
    /// </summary>
    public static UberDictionary<RarityID, Rarity> Rarities = new UberDictionary<RarityID,Rarity>("Rarities", "Rarity.cs")
    {
        {RarityID.Common, new Rarity(RarityID.Common, ScriptLocalization.Script.Rarity_Common, Color_RareGray,Color_RareBlackBG) },
        {RarityID.Uncommon, new Rarity(RarityID.Uncommon, ScriptLocalization.Script.Rarity_Uncommon, Color_RareGreen,Color_RareBlackBG) },
        {RarityID.Rare, new Rarity(RarityID.Rare, ScriptLocalization.Script.Rarity_Rare, Color_RareBlue,Color_RareWhiteBG) },
        {RarityID.Epic, new Rarity(RarityID.Epic, ScriptLocalization.Script.Rarity_Epic, Color_RareOrange,Color_RareBlackBG) },
        {RarityID.Legendary, new Rarity(RarityID.Legendary, ScriptLocalization.Script.Rarity_Legendary, Color_RareYellow,Color_RareBlackBG) },
        {RarityID.Mythical, new Rarity(RarityID.Mythical, ScriptLocalization.Script.Rarity_Mythical, Color_RarePink,Color_RareBlackBG) },
    };

	public Rarity(RarityID id, string name, Color textColor, Color textShadowColor)
	{	
		Rareness = id;	
		Name = name;
		TextColor = textColor;
		TextShadowColor = textShadowColor;
	}

	/// <summary>
	/// Sets the label's text colour and its effect (shadow) colour from this tier.
	/// </summary>
	public void FormatRarityLabel(UILabel label)
	{
		label.color = TextColor;
		label.effectColor = TextShadowColor;
	}

	public void FormatRarityLabel(UILabel label, string text)
	{
		label.text = text;
		FormatRarityLabel(label);
	}


	/// <summary>
	/// The ordering operators compare RarityID values, so tier order follows the enum's declared
	/// order; both operands must be non-null.
	/// </summary>
	public static bool operator > (Rarity r1, Rarity r2)
	{   
		return (r1.Rareness > r2.Rareness);
	}
	
	public static bool operator < (Rarity r1, Rarity r2)
	{   
		return (r1.Rareness < r2.Rareness);
	}
	
	public static bool operator >= (Rarity r1, Rarity r2)
	{   
		return (r1.Rareness >= r2.Rareness);
	}
	
	public static bool operator <= (Rarity r1, Rarity r2)
	{   
		return (r1.Rareness <= r2.Rareness);
	}

	/// <summary>
	/// Two nulls or the same reference count as equal and a single null as unequal; otherwise
	/// equality depends only on RarityID.
	/// </summary>
	public static bool operator == (Rarity r1, Rarity r2)
	{   
		if (object.ReferenceEquals(r1, r2)) return true;
		if (object.ReferenceEquals(r1, null) || object.ReferenceEquals(r2, null)) return false;
		return (r1.Rareness == r2.Rareness);
	}

	public static bool operator != (Rarity r1, Rarity r2)
	{   
		return !(r1 == r2);
	}
	
	/// <summary>
	/// A non-Rarity argument is unequal; otherwise the == operator above decides.
	/// </summary>
	public override bool Equals (object r2)	
	{
		if(!(r2 is Rarity))
		{
			return false;	
		}
		else
		{
			return (r2 as Rarity == this);	
		}
	}
}
