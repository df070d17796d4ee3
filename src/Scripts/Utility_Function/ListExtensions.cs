using System.Collections.Generic;

/// <summary>
/// Helpers on lists, as extension methods.
/// </summary>
public static class ListExtensions
{
    /// <summary>
    /// A random element of the list, or the default value when the list is empty.
    /// </summary>
    public static T RandomElement<T>(this List<T> list)
    {
        return Globals.RandomElement(list);
    }
}
