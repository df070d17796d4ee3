/*
 * Sets up and runs a three-tier gacha panel from a live event definition. Init fills in each
 * tier's cost, wheel icon, resource reward range and two sample reward icons, and gives every
 * resource icon the event resource's sprite. The small tier's cost label is rewritten each frame
 * to show 0 while the gacha manager reports a free pull. Tier buttons hand purchases to the gacha
 * manager, and a successful purchase hides the panel through its transition.
 */
using UnityEngine;
using I2.Loc;
using BrataRen.Framework.Services.GameBackend.LiveEvent;
using BrataRen.MergeDragons;


public class Component_NGUI_Gacha : MonoBehaviour
{
	private Component_NGUI_UITransition transition;
	
	// button text labels
	public UILabel resourceRewardCountLabel_Small;
	public UILabel resourceRewardCountLabel_Medium;
	public UILabel resourceRewardCountLabel_Large;
	
	//Cost Labels
	public UILabel costLabel_Small;
	public UILabel costLabel_Medium;
	public UILabel costLabel_Large;

    public UILabel TitlePopup;
    public UISprite [] resourceIcons;

	//Gacha Items
	public Component_NGUI_DrawnObjectIcon[] possibleRewardIcons_Small;
	public Component_NGUI_DrawnObjectIcon[] possibleRewardIcons_Medium;
	public Component_NGUI_DrawnObjectIcon[] possibleRewardIcons_Large;

	public Component_NGUI_DrawnObjectIcon gachaItemIcon_Small;
	public Component_NGUI_DrawnObjectIcon gachaItemIcon_Medium;
	public Component_NGUI_DrawnObjectIcon gachaItemIcon_Large;

	/// <summary>
	/// Kept from Init so that Update can restore the small cost label after a free pull ends.
	/// </summary>
	private int smallGachaCost;

	void Awake()
	{
		transition = GetComponent<Component_NGUI_UITransition>();
	}
	
	void Update()
    {
        if (GGGachaManager.IsGachaFree())
        {
            costLabel_Small.text = "0";
        }
        else
        {
            costLabel_Small.text = smallGachaCost.ToString();
        }
	}
	
	public void Init(string resourceId, LiveEventGachaRO gachaDefinition)
	{
        foreach (var resourceIcon in resourceIcons)
        {
            resourceIcon.spriteName = resourceId;
        }

		// Tiers are looked up by the keys small, medium and large; a definition missing any of
		// them makes the dictionary indexer throw.
		LiveEventGachaTierRO smallGachaDef = gachaDefinition.GachaTierMap["small"];
		LiveEventGachaTierRO mediumGachaDef = gachaDefinition.GachaTierMap["medium"];
		LiveEventGachaTierRO largeGachaDef = gachaDefinition.GachaTierMap["large"];

		// Cost Labels
        costLabel_Small.text = smallGachaDef.Cost.ToString();
        costLabel_Medium.text = mediumGachaDef.Cost.ToString();
        costLabel_Large.text = largeGachaDef.Cost.ToString();

        smallGachaCost = smallGachaDef.Cost;

		//Init Gacha wheel images
		DrawnObject.CreateIcon_ForNGUI(MatchObjectDefinition.Definitions[smallGachaDef.PrefabName].Prefab, gachaItemIcon_Small, false);
		DrawnObject.CreateIcon_ForNGUI(MatchObjectDefinition.Definitions[mediumGachaDef.PrefabName].Prefab, gachaItemIcon_Medium, false);
		DrawnObject.CreateIcon_ForNGUI(MatchObjectDefinition.Definitions[largeGachaDef.PrefabName].Prefab, gachaItemIcon_Large, false);
		
		//Init Resource Reward labels
        resourceRewardCountLabel_Small.text = string.Format("{0}+", smallGachaDef.MinResource);
		resourceRewardCountLabel_Medium.text = string.Format("{0}+", mediumGachaDef.MinResource);
        // Small and medium show a minimum such as 10+, while large shows its full range such as
        // 20-40.
        resourceRewardCountLabel_Large.text = string.Format("{0}-{1}", largeGachaDef.MinResource, largeGachaDef.MaxResource);

		// Init rewards' images
        for (int i = 0; i < 2; i++)
		{
            MatchObjectDefinition objectDef = MatchObjectDefinition.Definitions[smallGachaDef.Items[i].RewardId];
			DrawnObject.CreateIcon_ForNGUI(objectDef.Prefab, possibleRewardIcons_Small[i], false);
		}

        for (int i = 0; i < 2; i++)
		{
            MatchObjectDefinition objectDef = MatchObjectDefinition.Definitions[mediumGachaDef.Items[i].RewardId];
			DrawnObject.CreateIcon_ForNGUI(objectDef.Prefab, possibleRewardIcons_Medium[i], false);
		}

        for (int i = 0; i < 2; i++)
		{
            MatchObjectDefinition objectDef = MatchObjectDefinition.Definitions[largeGachaDef.Items[i].RewardId];
			DrawnObject.CreateIcon_ForNGUI(objectDef.Prefab, possibleRewardIcons_Large[i], false);
		}

        // The title inserts the current event name into the localized template.
        TitlePopup.text = string.Format(ScriptLocalization.Script.Thanksgiving_Event_Gacha_Title, BrataRen.MergeDragons.GGEventDefinition.EventName);
    }
	
	public void OnSmallGachaClicked()
	{
        GGGachaManager.TryPurchaseGacha(GGGachaManager.GachaLevel.Small, OnPurchase);
	}

	public void OnMediumGachaClicked()
	{
        GGGachaManager.TryPurchaseGacha(GGGachaManager.GachaLevel.Medium, OnPurchase);
	}

	public void OnLargeGachaClicked()
	{
        GGGachaManager.TryPurchaseGacha(GGGachaManager.GachaLevel.Large, OnPurchase);
	}

    /// <summary>
    /// A failed purchase leaves the panel open.
    /// </summary>
    private void OnPurchase(bool success)
    {
        if (success)
        {
            Hide();
        }
    }

	public void Show()
	{
		// Awake does not run on an object that has never been active, so the transition may still
		// be unset here.
		if(transition == null)
		{
			transition = GetComponent<Component_NGUI_UITransition>();
		}
		transition.Show();
	}
	
	public void Hide()
	{
		transition.Hide();
	}
}
