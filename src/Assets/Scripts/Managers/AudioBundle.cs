using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks one clip of a bundle of sound clips: at random, each in turn, or by an item's level.
/// </summary>
public static class AudioBundle
{
    // Next clip to play of each bundle played in turn.
    static Dictionary<AudioClip[], int> s_sequentialPlayIndices = new Dictionary<AudioClip[], int>();

    public static AudioClip GetClip(AudioClip[] bundle, BundlePlayTypeID bundlePlayType) { return GetClip(bundle, bundlePlayType, 1); }

    public static AudioClip GetClip(AudioClip[] bundle, BundlePlayTypeID bundlePlayType, int itemLevel){
        if (bundle == null || bundle.Length == 0){ return null; }

        if (bundlePlayType == BundlePlayTypeID.Random){
            return bundle[Random.Range(0, bundle.Length)];
        }
        else if (bundlePlayType == BundlePlayTypeID.Sequential){
            int index;
            s_sequentialPlayIndices.TryGetValue(bundle, out index);
            s_sequentialPlayIndices[bundle] = (index + 1) % bundle.Length;
            return bundle[index];
        }
        else if (bundlePlayType == BundlePlayTypeID.BasedOnItemLevel){
            // Level 1 plays the first clip; levels past the bundle's end play the last.
            return bundle[Mathf.Clamp(itemLevel - 1, 0, bundle.Length - 1)];
        }

        GuiManager.ErrorMessage("Unhandled bundle play type in AudioBundle: " + bundlePlayType);
        return bundle[0];
    }

    /// <summary>
    /// Every bundle played in turn starts again from its first clip.
    /// </summary>
    public static void ResetSequentialPlayIndicesForAllBundles(){
        s_sequentialPlayIndices.Clear();
    }
}
