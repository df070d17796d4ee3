/*
 * Persists shop purchase history: activated unlocks, hard-coin purchases, an optional daily pass,
 * two purchase flags, event offers, timed bundle chests, progression dupes and timed shop entries.
 * Write emits these after the format number, writing each list as its count followed by its items.
 * Read restores them one format step at a time. Lists that an older format lacks come out empty,
 * while m_dailyPass stays null when absent.
 */
using System;
using System.Collections.Generic;
using BrataRen.MergeDragons.Saving;



//SAVE DATA
public class SaveData_Shop
{
    /// <summary>
    /// Each step appended one block: 2 hard coins, 3 the daily pass, 4 premium land, 5 starter
    /// pack, 6 event offers, 7 bundle chests, 8 progression dupes, 9 timed entries.
    /// </summary>
    public const int Format = 9;

    public List<string> UnlocksActivatedByPlayer;
    public List<string> EventTimedOffersPurchased = new List<string>();
    public List<string> HardCoinIDsPurchased;
    public List<string> PurchasedTimedBundleChests = new List<string>();//Offers that grant Timed Chests, need to track to stop people spamming this
    public List<string> PurchasedProgressionDupes = new List<string>();//Offers that have granted progression dupes already
    public List<SaveData_TimedShopEntry> SmartTimedShopEntries = new List<SaveData_TimedShopEntry>();

    public SaveData_DailyPass m_dailyPass;
    public bool DidPurchasePremiumLand;
    public bool DidPurchaseStarterPack;

    //default Ctor
    public SaveData_Shop() { }
    //Ctor
    public SaveData_Shop(GGBinaryReader r)
    {
        Read(r);
    }
    //Write Function
    public void Write(GGBinaryWriter w)
    {
        w.Write(Format);
        w.Write(UnlocksActivatedByPlayer.Count);
		foreach (var unlock in UnlocksActivatedByPlayer)
			w.Write(unlock);
        w.Write(HardCoinIDsPurchased.Count);
		foreach (var id in HardCoinIDsPurchased)
			w.Write(id);
        // The daily pass is optional. A presence flag is written first, and the body follows only
        // when it is true, so a null pass writes only false.
        bool daily = m_dailyPass != null;
        w.Write(daily);
        if(daily)
            m_dailyPass.Write(w);

        w.Write(DidPurchasePremiumLand);
        w.Write(DidPurchaseStarterPack);
        w.Write(EventTimedOffersPurchased.Count);
		foreach (var id in EventTimedOffersPurchased)
			w.Write(id);

        w.Write(PurchasedTimedBundleChests.Count);
        foreach (var id in PurchasedTimedBundleChests)
            w.Write(id);

        w.Write(PurchasedProgressionDupes.Count);
        foreach (var id in PurchasedProgressionDupes)
            w.Write(id);

        w.Write(SmartTimedShopEntries.Count);
        foreach (var x in SmartTimedShopEntries)
            x.Write(w);
    }
    //Read Function
    public void Read(GGBinaryReader r)
    {
        int format = r.Read <int>();

        if (format >= 1)
        {
			UnlocksActivatedByPlayer = new List<string>();
			{
				int count = r.Read<int>();
				for (int i = 0; i < count; ++i)
				{
					string unlock = r.Read<string>();
					UnlocksActivatedByPlayer.Add(unlock);
				}
			}
        }
		
		// Recreated ahead of its format check, so older streams end up with an empty list and any
		// previous contents are discarded.
		HardCoinIDsPurchased = new List<string>();
		if (format >= 2)
		{
			{
				int count = r.Read<int>();
				for (int i = 0; i < count; ++i)
				{
					string id = r.Read<string>();
					HardCoinIDsPurchased.Add(id);
				}
			}
		}

        if(format >= 3)
        {
            // The flag tells Read whether a daily pass body follows it in the stream.
            bool present = r.Read<bool>();
            if(present)
            {
                m_dailyPass = new SaveData_DailyPass(r);
            }
        }

        if(format >= 4)
        {
            DidPurchasePremiumLand = r.Read<bool>();
        }
        if(format >= 5)
        {
            DidPurchaseStarterPack = r.Read<bool>();
        }
        // Like HardCoinIDsPurchased, this list is reset before its format check.
        EventTimedOffersPurchased = new List<string>();
        if(format >= 6)
        {
            int count = r.Read<int>();
            for(int i = 0; i < count; ++i)
            {
                string id = r.Read<string>();
                EventTimedOffersPurchased.Add(id);
            }
        }
        // These three lists are not recreated in Read, so reading into an object that already
        // holds entries adds to them.
        if(format >= 7)
        {
            int count = r.Read<int>();
            for(int i = 0; i < count; ++i)
            {
                string id = r.Read<string>();
                PurchasedTimedBundleChests.Add(id);
            }
        }
        if(format >= 8)
        {
            int count = r.Read<int>();
            for(int i = 0; i < count; ++i)
            {
                string id = r.Read<string>();
                PurchasedProgressionDupes.Add(id);
            }
        }
        if(format >= 9)
        {
            int count = r.Read<int>();
            for(int i = 0; i < count; ++i)
            {
                // Each entry reads its own format number and fields.
                SmartTimedShopEntries.Add(new SaveData_TimedShopEntry(r));
            }
        }
    }
}
// END OF FILE
