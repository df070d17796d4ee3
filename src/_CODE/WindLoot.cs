using UnityEngine;

/// <summary>
/// Loot that the wind blows across a level now and then (the level sheet's "Wind Loot" column names its loot table).
/// Each gust drops one item from the table at the board's edge and lets the wind carry it over the board until the
/// player catches it. When all the dragons of a camp fall asleep, a gust comes soon.
/// </summary>
public class WindLoot {

    private static readonly RangeF k_secondsBetweenGusts = new RangeF(20f, 40f);
    private const float k_secondsToGustAfterAllAsleep = 3f;
    private static readonly RangeF k_windSpeedRange = new RangeF(0.5f, 1f);

    private LootTable m_loot;
    private Timer m_timeToNextGust = new Timer(k_secondsBetweenGusts);

    public WindLoot(ExcelRow row)
    {
        m_loot = LootTable.GetLoot_CreateIfNecessary((string)row["Wind Loot"]);
    }

    public void InitForNewLevel()
    {
        m_timeToNextGust.Set(k_secondsBetweenGusts);
    }

    public void Update()
    {
        m_timeToNextGust.Update(Time.deltaTime);
        if (!m_timeToNextGust.Done) {
            return;
        }

        m_timeToNextGust.Set(k_secondsBetweenGusts);
        BlowInLoot();
    }

    public void AllCampMonstersAsleep()
    {
        if (m_timeToNextGust.Time > k_secondsToGustAfterAllAsleep) {
            m_timeToNextGust.Set(k_secondsToGustAfterAllAsleep);
        }
    }

    private void BlowInLoot()
    {
        GameObject prefab = m_loot.DropPrefab();
        if (prefab == null) {
            return;
        }

        DrawnObject carriedObject = DrawnObject.Create(prefab);
        Component_WindCarried windCarried = carriedObject.GetComponent<Component_WindCarried>();
        if (windCarried == null) {
            windCarried = carriedObject.gameObject.AddComponent<Component_WindCarried>();
        }
        windCarried.Init(k_windSpeedRange.Random());
    }
}
