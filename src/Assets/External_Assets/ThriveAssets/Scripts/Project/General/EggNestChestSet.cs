using UnityEngine;

// Holds data and prefabs for a nest, a (mis)1 egg, a nest vault container, and a (mis)1 egg chest container
public class EggNestChestSet {
    public string EggPrefabName;
    public string NestPrefabName;
    public string EggChestPrefabName;
    public string NestVaultPrefabName;

    public GameObject EggPrefab;
    public GameObject NestPrefab;
    public GameObject EggChestPrefab;
    public GameObject NestVaultPrefab;

    // Constructor
    //    (mis)1 The first sets of prefabs are named incorrectly due to carelessness. This has been corrected with the second set of prefabs but it wasn't worth everyone renaming them in scene.
    public EggNestChestSet(string egg, ExcelRow row) {
        // The egg prefab is always looked up. Nest, chest and vault are only looked up when their
        // cell is non-empty; otherwise the field stays null.
        EggPrefabName = egg;
        NestPrefabName = (string)row["Nest"];
        EggChestPrefabName = (string)row["Chest"];
        NestVaultPrefabName = (string)row["Vault"];

        EggPrefab = PrefabDB.GetPrefab(EggPrefabName);
        if(NestPrefabName != string.Empty) {
            NestPrefab = PrefabDB.GetPrefab(NestPrefabName);
        }
        if(EggChestPrefabName != string.Empty) {
            EggChestPrefab = PrefabDB.GetPrefab(EggChestPrefabName);
        }
        if(NestVaultPrefabName != string.Empty) {
            NestVaultPrefab = PrefabDB.GetPrefab(NestVaultPrefabName);
        }
    }

    // Returns true if this is an egg that has no nest
    public bool NullNest {
        get {
            // This tests the prefab, not the name, so it is true whenever the Nest cell was empty.
            // NullChest and NullVault follow the same rule.
            return (NestPrefab == null);
        }
    }

    // Returns true if this is an egg that has no (mis)1 chest
    public bool NullChest {
        get {
            return (EggChestPrefab == null);
        }
    }

    // Returns true if this is an egg that has no (mis)1 vault
    public bool NullVault {
        get {
            return (NestVaultPrefab == null);
        }
    }
}
