/*
 * Picks items at random by weight. Each Add stores an item and its weight and adds the weight to a
 * running total. RandomPair draws a number between zero and that total, then walks the list
 * summing weights until the sum reaches the draw. The constructors only call Add, either for up to
 * five item-weight pairs or for any number of ChanceBagPair values.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChanceBag<T>
{
    private float m_totalWeight;
    private List<ChanceBagPair<T>> m_items = new List<ChanceBagPair<T>>();


    public ChanceBag(T item1, float weight1)
    {
        Add(item1, weight1);
    }

    public ChanceBag(T item1, float weight1, T item2, float weight2)
    {
        Add(item1, weight1);
        Add(item2, weight2);
    }

    public ChanceBag(T item1, float weight1, T item2, float weight2, T item3, float weight3)
    {
        Add(item1, weight1);
        Add(item2, weight2);
        Add(item3, weight3);
    }

    public ChanceBag(T item1, float weight1, T item2, float weight2, T item3, float weight3, T item4, float weight4)
    {
        Add(item1, weight1);
        Add(item2, weight2);
        Add(item3, weight3);
        Add(item4, weight4);
    }

    public ChanceBag(T item1, float weight1, T item2, float weight2, T item3, float weight3, T item4, float weight4, T item5, float weight5)
    {
        Add(item1, weight1);
        Add(item2, weight2);
        Add(item3, weight3);
        Add(item4, weight4);
        Add(item5, weight5);
    }

    public ChanceBag(params ChanceBagPair<T>[] pairs)
    {
        foreach (ChanceBagPair<T> pair in pairs)
        {
            Add(pair.Item, pair.Weight);
        }
    }

    public int Count { get { return m_items.Count; } }
    public bool HasElements { get { return m_items.Count > 0; } }



    public void Add(T item, float weight)
    {
        m_items.Add(new ChanceBagPair<T>(item, weight));
        m_totalWeight += weight;
    }


    /// <summary>
    /// Removal matches by reference, since ChanceBagPair does not override Equals, so pass a pair
    /// taken from this bag, for example one returned by RandomPair.
    /// </summary>
    public void Remove(ChanceBagPair<T> pair)
    {
        m_items.Remove(pair);
        m_totalWeight -= pair.Weight;
    }

    /// <summary>
    /// Returns default(T) when no pair is found, as in an empty bag, so a stored default item and
    /// no item look the same.
    /// </summary>
    public T Random()
    {
        ChanceBagPair<T> pair = RandomPair();
        if (pair == null)
        {
            return default(T);
        }

        return pair.Item;
    }


    /// <summary>
    /// Example: weights 1 and 3 give a total of 4. A draw of 2.5 passes item one (sum 1) and stops
    /// at item two (sum 4). Because of the &lt;= test, a draw exactly on a boundary picks the
    /// earlier item. The method returns null when no running sum reaches the draw, as with an empty
    /// bag.
    /// </summary>
    public ChanceBagPair<T> RandomPair()
    {
        float index = Globals.Random(0, m_totalWeight);
        float sum = 0;
        foreach (ChanceBagPair<T> pair in m_items)
        {
            sum += pair.Weight;
            if (index <= sum)
            {
                return pair;
            }
        }

        return null;
    }
}

public class ChanceBagPair<T>
{
    public T Item;
    public float Weight;

    public ChanceBagPair(T item, float weight)
    {
        Item = item;
        Weight = weight;
    }
}
