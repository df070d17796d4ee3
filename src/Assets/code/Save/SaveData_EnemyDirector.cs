/// <summary>
/// Saves the enemy spawn director's state: its spawn and onslaught states, the interval and
/// onslaught counters, the onslaught time range, three timers and the initial spawn point item
/// level total. The two states are written as enum member names and parsed back with
/// Globals.GetEnumValue, so saved data depends on those names rather than on numeric values. Read
/// fills the fields only for format 1 or later, in the order Write uses, and otherwise leaves them
/// untouched without an error.
/// </summary>
public class SaveData_EnemyDirector
{
    public const int Format = 1;

	public EnemyDirectorSpawnStateID m_spawnState;
	public OnslaughtStateID m_onslaughtState;
	public float m_normalSpawnIntervalSeconds;
	public int m_numToSpawnThisInterval;
	public int m_totalSpawned_Normal;
	public int m_numSpawned_thisOnslaught;
	public int m_numSpawnedThisInterval;
	public int m_onslaughtWave; // current wave # of the onslaught
	public int m_numToSpawnThisOnslaught;
	public SaveData_RangeF m_onslaughtTimeRange;
	public SaveData_Timer m_spawnTimer;
	public SaveData_Timer m_onslaughtTimer;
	public SaveData_Timer m_onslaughtRapidSpawnTimer;
    public int m_initialSpawnPointItemLevelTotal;

	public SaveData_EnemyDirector() {}
	
	public SaveData_EnemyDirector(GGBinaryReader r)
	{
		Read(r);
	}
	
	public void Write(GGBinaryWriter w)
	{
        w.Write(Format); // 0
		w.Write(m_spawnState.ToString());
		w.Write(m_onslaughtState.ToString());
		w.Write(m_normalSpawnIntervalSeconds);
		w.Write(m_numToSpawnThisInterval);
		w.Write(m_totalSpawned_Normal);
		w.Write(m_numSpawned_thisOnslaught);
		w.Write(m_numSpawnedThisInterval);
		w.Write(m_onslaughtWave);
		w.Write(m_numToSpawnThisOnslaught);
		m_onslaughtTimeRange.Write(w);
		m_spawnTimer.Write(w);
		m_onslaughtTimer.Write(w);
		m_onslaughtRapidSpawnTimer.Write(w);
        w.Write(m_initialSpawnPointItemLevelTotal);
	}
	
	public void Read(GGBinaryReader r)
	{
		int format = r.Read<int>();
		string tempStr = string.Empty;
        if (format >= 1)
        {
            tempStr = r.Read<string>();
            m_spawnState = Globals.GetEnumValue<EnemyDirectorSpawnStateID>(tempStr); 
			tempStr = r.Read<string>();
			m_onslaughtState = Globals.GetEnumValue<OnslaughtStateID>(tempStr);
			m_normalSpawnIntervalSeconds = r.Read<float>();
			m_numToSpawnThisInterval = r.Read<int>();
			m_totalSpawned_Normal = r.Read<int>();
			m_numSpawned_thisOnslaught = r.Read<int>();
			m_numSpawnedThisInterval = r.Read<int>();
			m_onslaughtWave = r.Read<int>();
			m_numToSpawnThisOnslaught = r.Read<int>();
			m_onslaughtTimeRange = new SaveData_RangeF(r);
			m_spawnTimer = new SaveData_Timer(r);
			m_onslaughtTimer = new SaveData_Timer(r);
			m_onslaughtRapidSpawnTimer = new SaveData_Timer(r);
            m_initialSpawnPointItemLevelTotal = r.Read<int>();
        }
	}
}
