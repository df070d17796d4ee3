using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level of death that land and objects can be filled with, as the tileset data gives it
/// ("Dead Level", "Dead HP", "Dead Saturation", "Dead Brightness", "Revival Score").
/// </summary>
public class DeadLevel {
    public int Level;
    public int HP;
    public float Saturation;
    public float Brightness;
    public int RevivalScore;

    // Dead-looking copies of sprite materials, one per original material and dead level, shared by all sprites.
    private static Dictionary<string, Material> s_sharedDeadMaterials = new Dictionary<string, Material>();

    public DeadLevel(int level, int hp, float saturation, float brightness, int revivalScore) {
        Level = level;
        HP = hp;
        Saturation = saturation;
        Brightness = brightness;
        RevivalScore = revivalScore;
    }

    /// <summary>
    /// The material that draws the sprite washed out and darkened to the given dead level.
    /// </summary>
    public static Material GetSharedMaterialForSpriteAtDeadLevel(SpriteRenderer sprite, DeadLevel deadLevel) {
        Material original = sprite.sharedMaterial;
        string key = (original == null ? 0 : original.GetInstanceID()) + "_" + deadLevel.Level;
        Material deadMaterial;

        if (!s_sharedDeadMaterials.TryGetValue(key, out deadMaterial)) {
            deadMaterial = new Material(original);
            deadMaterial.name = (original == null ? "Sprite" : original.name) + " (Dead Level " + deadLevel.Level + ")";
            deadMaterial.SetFloat("_Saturation", deadLevel.Saturation);
            deadMaterial.SetFloat("_Brightness", deadLevel.Brightness);
            s_sharedDeadMaterials.Add(key, deadMaterial);
        }

        return deadMaterial;
    }
}
