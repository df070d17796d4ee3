// How a clip is picked from a bundle of sound clips.
public enum BundlePlayTypeID
{
    Random,
    Sequential,
    BasedOnItemLevel
}
