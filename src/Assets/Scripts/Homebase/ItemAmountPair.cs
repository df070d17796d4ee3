/// <summary>
/// One line of a loot list: an item (prefab name) and how many of it.
/// </summary>
public class ItemAmountPair
{
    public string ItemID;
    public int Count;

    public ItemAmountPair(string itemID, int count)
    {
        ItemID = itemID;
        Count = count;
    }
}
