/// <summary>
/// Saves the daily quest state: counters, feature and visibility flags, the last refresh time, the
/// previous quest ID and, only while hasActiveQuest is true, the active quest's request, progress,
/// reward and bonus fields. Read consumes the format number but reads the same layout whatever its
/// value, so Write and Read must keep the same field order. Fields of an inactive quest are neither
/// written nor read, so they keep whatever values the object already held.
/// </summary>
public class SaveData_DailyQuest
{
    public const int Format = 1;

    public int numOfTimesPlayerEnteredCamp;
    public int numOfQuestsCompleted;
    public bool isEnabled;
    public bool hasFeature = false;
    public bool playerHasLookedAtQuest = false;
    public long lastRefreshTime;
    public string previousQuestId;
    public bool hasActiveQuest;
    public string questId;
    public string questTextKey;
    public string requestedItemId;
    public int requestedItemCount;
    public int collectedItemCount;
    public string rewardedItemId;
    public int rewardItemCount;
    public float bonusChance;
    public string bonusItemId;
    public int bonusItemCount;

    public SaveData_DailyQuest() { }
    public SaveData_DailyQuest(GGBinaryReader r)
    {
        Read(r);
    }

    public void Write(GGBinaryWriter w)
    {
        w.Write(Format); // 0
        w.Write(numOfTimesPlayerEnteredCamp);
        w.Write(numOfQuestsCompleted);
        w.Write(isEnabled);
        w.Write(hasFeature);
        w.Write(playerHasLookedAtQuest);
        w.Write(lastRefreshTime);
        w.Write(previousQuestId);
        w.Write(hasActiveQuest);
        // Gated by the flag written just before, which Read reads back to decide whether the ten
        // quest fields follow.
        if (hasActiveQuest == true)
        {
            w.Write(questId);
            w.Write(questTextKey);
            w.Write(requestedItemId);
            w.Write(requestedItemCount);
            w.Write(collectedItemCount);
            w.Write(rewardedItemId);
            w.Write(rewardItemCount);
            w.Write(bonusChance);
            w.Write(bonusItemId);
            w.Write(bonusItemCount);
        }
    }

    public void Read(GGBinaryReader r)
    {
        int format = r.Read<int>();
        numOfTimesPlayerEnteredCamp = r.Read<int>();
        numOfQuestsCompleted = r.Read<int>();
        isEnabled = r.Read<bool>();
        hasFeature = r.Read<bool>();
        playerHasLookedAtQuest = r.Read<bool>();
        lastRefreshTime = r.Read<long>();
        previousQuestId = r.Read<string>();
        hasActiveQuest = r.Read<bool>();
        if (hasActiveQuest == true)
        {
            questId = r.Read<string>();
            questTextKey = r.Read<string>();
            requestedItemId = r.Read<string>();
            requestedItemCount = r.Read<int>();
            collectedItemCount = r.Read<int>();
            rewardedItemId = r.Read<string>();
            rewardItemCount = r.Read<int>();
            bonusChance = r.Read<float>();
            bonusItemId = r.Read<string>();
            bonusItemCount = r.Read<int>();
        }
    }
}
