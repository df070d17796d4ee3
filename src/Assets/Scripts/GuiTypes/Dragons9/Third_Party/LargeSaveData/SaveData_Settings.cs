/*
 * Captures user settings from the audio, music, game, battery-performance and leaderboard
 * singletons into a versioned binary record, and restores them. GetSaveDataObject reads the live
 * values, and Write emits the format number followed by the fields. Read gates each later field on
 * the stored format and substitutes fixed defaults for settings an older file lacks.
 * InitSettingsFromSaveData pushes the values back.
 */
using BrataRen.MergeDragons;

//SAVE DATA
public class SaveData_Settings : IBinarySerialization
{
    /// <summary>
    /// Each step added one field at the end: 2 the battery ratio, 3 tap confirm, 4 camp autonomy, 5
    /// the player name.
    /// </summary>
    public const int Format = 5;
    private const string k_saveFileName = "_Settings";
    public static string SaveFileName { get { return k_saveFileName + ".txt"; } }
    public static string TempSaveFileName { get { return k_saveFileName + "_TEMP.txt"; } }
    public static string BackupSaveFileName { get { return k_saveFileName + "_BACKUP.txt"; } }

    public bool            m_soundOn;
    public bool            m_musicOn;
    public bool            m_tutorialOn;
    public bool            m_childModeOn;
    public float           m_performanceVsBatteryRatio;
    public bool            m_tapConfirmOn;
    public bool            m_campAutonomyOn;
    /// <summary>
    /// Starts empty, so a stream older than format 5 yields an empty name rather than null.
    /// </summary>
    public string m_playerName = string.Empty;

    //default Ctor
    public SaveData_Settings() {}
    //Ctor
    public SaveData_Settings(GGBinaryReader r)
    {
        Read(r);
    }
    //Write Function
    public void Write(GGBinaryWriter w)
    {
        // The field order here must match the read order in Read exactly.
        w.Write(Format);
        w.Write(m_soundOn);
        w.Write(m_musicOn);
        w.Write(m_tutorialOn);
        w.Write(m_childModeOn);
        w.Write(m_performanceVsBatteryRatio);
        w.Write(m_tapConfirmOn);
        w.Write(m_campAutonomyOn);
        w.Write(m_playerName);
    }
    //Read Function
    public void Read(GGBinaryReader r)
    {
        int format = r.Read <int>();
        if (format >= 1)
        {
            m_soundOn         = r.Read<bool>();
            m_musicOn         = r.Read<bool>();
            m_tutorialOn      = r.Read<bool>();
            m_childModeOn     = r.Read<bool>();
        }
        // Older streams get defaults chosen per setting: a ratio of 1.0, tap confirm off, and camp
        // autonomy on.
        if (format >= 2)
        {
            m_performanceVsBatteryRatio   = r.Read<float>();
        }
        else
        {
            m_performanceVsBatteryRatio   = 1.0f;
        }
        if (format >= 3)
        {
            m_tapConfirmOn                = r.Read<bool>();
        }
        else
        {
            m_tapConfirmOn                = false;
        }
        if (format >= 4)
        {
            m_campAutonomyOn              = r.Read<bool>();
        }
        else
        {
            m_campAutonomyOn              = true;
        }
        // Before format 5 the name is not read, so it stays at its initial empty value.
        if(format >= 5)
        {
            m_playerName = r.Read<string>();
        }
    }

    /// <summary>
    /// The battery ratio comes from Modal_Battery.GetPerformanceAsFloat, and
    /// InitSettingsFromSaveData restores it through InitPerformanceWithFloat.
    /// </summary>
    public static SaveData_Settings GetSaveDataObject()
    {
        return new SaveData_Settings
        {
            m_soundOn           = AudioManager.Instance.IsSoundOn,
            m_musicOn           = MusicManager.Instance.IsMusicOn,
            m_tutorialOn        = Game.TutorialOn,
            m_childModeOn       = Game.ChildModeOn,
            m_performanceVsBatteryRatio = Modal_Battery.GetPerformanceAsFloat(),
            m_tapConfirmOn      = Game.TapConfirmSettingOn,
            m_campAutonomyOn    = Game.CampAutonomyOn,
            m_playerName = BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGLeaderboardController.PlayerName,
        };
    }

    /// <summary>
    /// Applies the loaded values in the same order they were captured. The battery ratio goes
    /// through Modal_Battery rather than a direct assignment.
    /// </summary>
    public void InitSettingsFromSaveData()
    {
        AudioManager.Instance.IsSoundOn        = m_soundOn;
        MusicManager.Instance.IsMusicOn        = m_musicOn;
        Game.TutorialOn                        = m_tutorialOn;
        Game.ChildModeOn                       = m_childModeOn;
        Modal_Battery.InitPerformanceWithFloat(m_performanceVsBatteryRatio);
        Game.TapConfirmSettingOn               = m_tapConfirmOn;
        Game.CampAutonomyOn                    = m_campAutonomyOn;
        BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGLeaderboardController.PlayerName = m_playerName;
    }
}
// END OF FILE
