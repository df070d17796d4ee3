/*
 * Builds a static table of loot lists from a spreadsheet resource tab. Each row with a non-empty
 * "List ID" becomes a LootListDefinition whose Items hold the name and amount pairs read from that
 * row's numbered item and count columns, and the list is added to Definitions under that ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class LootListDefinition 
{
    private const string k_DataResourceFileName = "_Data_Loot Lists";
    private const string k_LootTabName = "Loot Tables";

    public List<ItemAmountPair> Items = new List<ItemAmountPair>();

    public static UberDictionary<string, LootListDefinition> Definitions = new UberDictionary<string, LootListDefinition>("Definitions", "LootListDefinition.cs");

    public static void LoadPredefinedBundles()
    {
        ExcelTextDatabase LootListsXML = new ExcelTextDatabase(k_DataResourceFileName, k_LootTabName);
        string listID;
        string currencyName = string.Empty;
        int amount = 0;
        // Rows with an empty list ID are skipped, so blank or spacer rows in the sheet add
        // nothing.
        foreach (ExcelRow row in LootListsXML.Rows)
        {
            listID = (string)row["List ID"];
            if (listID == string.Empty)
            {
                continue;
            }
            LootListDefinition newLootList = new LootListDefinition();

            int offset = 1;
            string itemNameCell = "Item " + offset.ToString();
            string itemCountCell = "Count " + offset.ToString();
            // Columns are read in pairs ("Item 1"/"Count 1", "Item 2"/"Count 2", and so on) until
            // an item cell is empty, and a missing count defaults to 1. For example, a row with
            // Item 1 = A, Count 1 = 3 and Item 2 = B with Count 2 blank yields (A, 3) and (B, 1).
            while (row[itemNameCell].HasValue)
            {
                currencyName = (string)row[itemNameCell];
                amount = (row[itemCountCell].HasValue) ? (int)row[itemCountCell] : 1;
                newLootList.Items.Add(new ItemAmountPair(currencyName, amount));
                offset++;
                if (offset > 5)//We don't want a loot list to require more than 5 currencies. This suggests a bad edit in the spreadsheet.
                {
                    break;
                }
                itemNameCell = "Item " + offset.ToString();
                itemCountCell = "Count " + offset.ToString();
            }
            Definitions.Add(listID, newLootList);
        }
    }
}
