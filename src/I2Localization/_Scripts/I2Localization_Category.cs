/*
 * Enums for how a spreadsheet update is applied and what kind of asset a term holds.
 */
using System;

namespace I2.Loc
{
 #region Enums
    public enum eSpreadsheetUpdateMode
    {
        None,
        Replace,
        Merge,
        AddNewTerms
    }

    public enum eTermType
    {
        Text,
        Font,
        Texture,
        AudioClip,
        GameObject,
        Sprite,
        Material,
        UIAtlas,
        UIFont,
        TextMeshPFont,
        Object
    }
    #endregion
}
