using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A merge recipe for one input prefab: a default output plus up to four weighted chance outputs.
/// </summary>
public class MatchRecipe
{
	// -------------------------------
	// Public Member Variables
	public GameObject				m_input;
	public MatchOutput				m_defaultOutput;
	public bool						m_defaultDropsEvenIfChanceDrops;

	/// <summary>
	/// Probability rolled with Globals.Chance on every GetPrefabsOfOutputs call.
	/// </summary>
	public float					m_chanceOfAChanceDrop;
	public WeightedList<MatchOutput>m_additionalChanceOutputs;
	public CategoryID				m_inputCategory;
	public bool HasInputCategory	{	get{ return m_inputCategory != CategoryID.NONE; }	}

	// -------------------------------
	// Private Member Variables
	private const string k_ComboDataResourceFileName = "_Data_Combos";
	private const string k_ComboDataTabName = "Combos";
	

	// --------------------------------------
	// Public static members

	public static UberDictionary<GameObject, MatchRecipe>	MatchRecipes = new UberDictionary<GameObject, MatchRecipe>( "MatchRecipes", "MatchRecipe.cs" );
	
	public static void LoadRecipes()
	{
		ExcelTextDatabase comboData = new ExcelTextDatabase(k_ComboDataResourceFileName, k_ComboDataTabName);


		// For Each excel row ... 
		foreach (ExcelRow row in comboData.Rows)
		{
			// Look for the first field (it should always be the input name)
			string inputPrefabName = (string)row["Match Input Item"];
			if(inputPrefabName == string.Empty)
			{	// If EXCEL led us to empty rows down at the bottom, just keep going...
				continue;
			}

			// Check the AB tests. Some combos are only enabled for different groups of chest test users
			bool v2_3_ONLY = (bool)row["Chest AB Test: INCLUDE v2&3"];
			bool v3_ONLY = (bool)row["Chest AB Test: INCLUDE v3"];
			bool EXCLUSION = (bool)row["Chest AB Test: EXCLUDE"];

			//0 = CONTROL GROUP
			//1 = CONTROL GROUP2
			//2 = TEST A (Vault Bonus)
			//3 = TEST B (Chest Drop)
			int activeTest = BrataRen.MergeDragons.MergeDragonsAppConfig.LOCKED_CHEST_MERGE_VERSION;

			// Groups 0 and 1 skip rows flagged v2&3 or v3. Group 2 skips EXCLUDE and v3 rows.
			// Group 3 skips only EXCLUDE rows. Any other value keeps every row.
			if(activeTest == 0 || activeTest == 1)
			{
				if(v2_3_ONLY || v3_ONLY)
					continue; //this combo is supposed to be disabled for the control groups

			}else if(activeTest == 2)
			{
				//test group A
				if(EXCLUSION)
					continue;

				if(v3_ONLY)
					continue; //this combo is supposed to be disabled for the test A group

			}else if(activeTest == 3)
			{
				//test group B

				if(EXCLUSION)
					continue;
			}



			// Create a new recipe object out of this node:
			MatchRecipe inputRecipeObject = new MatchRecipe(row);


			// Finally add it to our dictionary:
			MatchRecipes.Add(inputRecipeObject.m_input, inputRecipeObject);
		}
	}

	
	public MatchRecipe(ExcelRow row)
	{
		m_input = PrefabDB.GetPrefab((string)row["Match Input Item"]);

		// Get the output item, and add it to this recipe's output's list.
		// We do it so this way so it's format matches the way cheese matches are loaded in the LootTable class.
		GameObject defaultOutputGameObj = PrefabDB.GetPrefab( (string)row["Default Output"] );
		m_defaultOutput = new MatchOutput(defaultOutputGameObj, new RangeI(1, 1));

		m_defaultDropsEvenIfChanceDrops = (bool)row["Also Drop Default Even if Chance Drops"];

		m_chanceOfAChanceDrop = (float)row["Chance of a Chance Drop"];
			
		// An empty category cell has no value.
		if(row["Merge Category"].HasValue)
		{
			m_inputCategory = Globals.GetEnumValue< CategoryID >( (string)row["Merge Category"] );
		}

		//
		// Optional Chance Drop
		//
		// Recipes can also optionally spit out an additional "chance drop" output.
		// Ex 1: A particular combo might have a 20% chance to drop bonus dust, 40% to drop a second item of the same type, and a 40% chance to drop nothing.
		int chancif;
		// Reads columns 1 to 4 and stops at the first empty Chance Item, so a blank column hides
		// the ones after it.
		for(chancif=1; chancif<=4; ++chancif)
		{
			if( ! TryAddChanceItem(row, chancif.ToString()) )
				break;
		}
	}



	// Returns false if no 'chance drop' fields were found at all.
	private bool TryAddChanceItem(ExcelRow row, string chanceIndexAppend)
	{
		string chanceItem = (string)row["Chance Item " + chanceIndexAppend];
		if(chanceItem == string.Empty)
		{
			return false;
		}

		string strWeight = (string)row["Weight " + chanceIndexAppend];
		// A blank weight counts as 1. Invariant culture makes "0.5" parse the same under any
		// locale.
		float weight = (strWeight == string.Empty) ? 1 : Convert.ToSingle(strWeight, System.Globalization.CultureInfo.InvariantCulture);



		string strAmount = (string)row["Drop Count " + chanceIndexAppend];
		// A blank drop count means exactly one item.
		RangeI chanceDropCountRange = (strAmount == string.Empty) ? new RangeI(1, 1) : (RangeI)row["Drop Count " + chanceIndexAppend];

		// Process the current Chance item....
		AddChanceOutput(chanceItem, weight, chanceDropCountRange);
		return true; // There is another recipe output pair to check...
	}


	void AddChanceOutput(string chanceItemName, float weight, RangeI dropCountRange)
	{
		if(m_additionalChanceOutputs == null)
		{
			m_additionalChanceOutputs = new WeightedList<MatchOutput>();
		}

		// Is it a single prefab or another Loot Table name?
		MatchOutput chanceOutput;

		string debugString;

		// A name is treated as a prefab first; anything else is taken as a loot table name.
		if( PrefabDB.PrefabExists(chanceItemName) )
		{
			debugString = "(Prefab)";
			chanceOutput = new MatchOutput(PrefabDB.GetPrefab(chanceItemName), dropCountRange);
		}else{
			debugString = "(Loot Table)";
			chanceOutput = new MatchOutput(LootTable.GetLoot_CreateIfNecessary(chanceItemName), dropCountRange);
		}

		// Add the output to our recipe object
		m_additionalChanceOutputs.Add(chanceOutput, weight);

		if(DEBUG.LogRecipes)
			Globals.LogUnityMessage("-------Adding Recipe Output " + debugString + ": [" + m_input.name + "] -> " + (int)(weight * 100) + "% chance of [" + chanceItemName + "] x " + dropCountRange);
	}

	/// <summary>
	/// Leaves MatchRecipes null, not just empty.
	/// </summary>
	public static void CleanUp()
	{
		MatchRecipes.Clear();
		MatchRecipes = null;
	}


	// -------------------------------
	// Other Funcs:
	public List<GameObject> GetPrefabsOfOutputs()
	{
		List<GameObject> rewardList = new List<GameObject>();

		MatchOutput chanceOutput = null;
		// Example: a chance of 0.2 picks a chance output on about one call in five.
		if( m_additionalChanceOutputs != null && Globals.Chance(m_chanceOfAChanceDrop) )
		{
			// This combo has 'Chance' rewards and the player just rolled the dice and won the bonus item(s).
			// (We've already picked the chance outcome, now we need to create the item(s)...)
			
			// Pick the reward we will spawn (or something else????)
			chanceOutput = m_additionalChanceOutputs.GetRandomElementWeighted();
		}
		
		if(chanceOutput == null || m_defaultDropsEvenIfChanceDrops)
		{
			// This combo does not have a bonus drop, or it's forced to still drop the default output...
			
			rewardList.Add( m_defaultOutput.GetOutput() );
		}
		
		if(chanceOutput != null)
		{
			// The extra 'chance drop' happened.
			
			int howMany = chanceOutput.m_dropAmountRange.Random();
			
			for(int n=0; n<howMany; ++n)
			{
				// Spawn this chance reward n times.
				GameObject chanceItem = chanceOutput.GetOutput();
				
				rewardList.Add(chanceItem);
			}
		}
		
		// We should have at least 1 output by now, or we've got an error with the table combo data...
		if(rewardList.Count == 0)
		{
			GuiManager.ErrorMessage("Outputs list for matching [" + m_input.name + "] is empty! Returning default item.");
			
			// Return the default item as a last resort
			rewardList.Add( m_defaultOutput.GetOutput() );
		}
		
		return rewardList;
	}
}
