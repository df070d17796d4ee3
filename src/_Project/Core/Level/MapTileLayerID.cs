// The layers of a level map, by their names in the map file.
public enum MapTileLayerID
{
    Ground,
    Death,
    Entities,
    Fog,
    Keys
}
