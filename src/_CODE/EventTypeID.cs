// The level sheet's "Event Type" column holds the number.
public enum EventTypeID
{
    NONE = 0,
    Type1_ResourceCollection = 1,
    Type2_ScorePuzzle = 2
}
