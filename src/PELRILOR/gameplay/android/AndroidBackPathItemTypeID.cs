// What pressing the Android back button returns to.
public enum AndroidBackPathItemTypeID
{
    LoadWorldMap,
    LoadLevel
}
