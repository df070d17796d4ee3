/*
 * Fills one reward row from an object definition, reward tier and enabled flag. Enabled rows get a
 * green check and rarity colours; disabled rows get a red X and grey text. Elite or Exalted tiers
 * show their stars, plus an "only" label when disabled.
 */
using UnityEngine;

public class Component_NGUI_RewardScrollItem : MonoBehaviour
{
	public UIButton m_button;
	public Component_NGUI_DrawnObjectIcon m_drawnRewardItemIcon;
	public UILabel m_itemName;
    public UILabel m_itemLevel;
	public UILabel m_itemDesc;
	public UILabel m_rarity;
	public GameObject m_redX;
	public GameObject m_greenCheck;
	public UILabel m_eliteOnly;
	public UILabel m_exaltedOnly;
	public GameObject m_eliteStars;
	public GameObject m_exaltedStars;

	/// <summary>
	/// Markers are only ever switched on here, never off, so calling this again on the same row
	/// keeps any marker an earlier call activated.
	/// </summary>
	public void SetInfo(MatchObjectDefinition def, RewardTierID tier, bool enabled)
	{
        m_button.isEnabled = enabled;
        if (enabled) {
            m_greenCheck.SetActive(true);
        } else {
            m_redX.SetActive(true);
        }
        DrawnObject.CreateIcon_ForNGUI(def.Prefab, m_drawnRewardItemIcon, true);
        m_itemName.text = def.Name;
        m_itemName.color = enabled ? def.Rarity.TextColor : Color.grey;
        // Disabled names lose their text effect; enabled names keep the existing effect style and
        // only take the rarity shadow colour.
        if (!enabled) {
            m_itemName.effectStyle = UILabel.Effect.None;
        } else {
            m_itemName.effectColor = def.Rarity.TextShadowColor;
        }
        // Blank when the object has no visible level; otherwise the localized label, a space and
        // the level, e.g. " 3" appended.
        m_itemLevel.text = def.HasVisibleLevel ? I2.Loc.ScriptLocalization.Script.ObjectLevelLabel + " " + def.VisibleLevel : string.Empty;
        if (!enabled) {
            m_itemLevel.color = Color.grey;
        }
        m_itemDesc.text = def.DescriptionShort_Base;
        if (!enabled) {
            m_itemDesc.color = Color.grey;
        }
        def.Rarity.FormatRarityLabel(m_rarity, def.Rarity.Name);

        // Tiers other than Elite and Exalted get no stars or "only" label.
        if (tier == RewardTierID.Elite){
            m_eliteStars.SetActive(true);  
        }else if (tier == RewardTierID.Exalted){
            m_exaltedStars.SetActive(true);
        }

		if (tier == RewardTierID.Elite && !enabled) {
			m_eliteOnly.gameObject.SetActive(true);
		} else if (tier == RewardTierID.Exalted && !enabled) {
			m_exaltedOnly.gameObject.SetActive(true);
		}
	}
}
