using BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory;
public class SaveData_VictoryChest
{
    public const int Format                                     = 1;        // This is saved at the start of the read/write file..
    public string   m_chestPrefabName;                                      // When saving, we have to save the prefab name so we can load it..
    public long     m_timeUnlockStarted                         = 0;
    public bool     m_hasStartedUnlocking                       = false;
    

    public SaveData_VictoryChest()  { }
    public SaveData_VictoryChest(GGBinaryReader r) { Read(r); }// If we're loading from disk initially, the GGBinaryReader is the thing!

    /// <summary>
    /// Field order here must match Read exactly.
    /// </summary>
    public void Write(GGBinaryWriter w)
    {
        w.Write(Format);
        w.Write(m_chestPrefabName);
        w.Write(m_timeUnlockStarted);
        w.Write(m_hasStartedUnlocking);
    }

    public void Read(GGBinaryReader r)
    {
        // The format int is always consumed. Data older than Format leaves every field at its
        // default.
        int formatRead = r.Read<int>();
        if (formatRead >= Format)
        {
            m_chestPrefabName                       = r.Read<string>();
            m_timeUnlockStarted                     = r.Read<long>();
            m_hasStartedUnlocking                   = r.Read<bool>();
        }

    }


    public VictoryChestVO ToVictoryChestVO()
    {
        // m_timeUnlockStarted is read as a UTC file time; FromFileTimeUtc throws on a negative
        // value.
        return new VictoryChestVO()
        {
            m_chestPrefabName = m_chestPrefabName,
            m_timeUnlockStarted = System.DateTime.FromFileTimeUtc(m_timeUnlockStarted),
            m_hasStartedUnlocking = m_hasStartedUnlocking
        };
    }

}
