/*
 * Extension helpers over sequences and lists: a weighted random pick driven by a shared seeded
 * generator, ForEach loops that ignore a null action, and AddRange and Sort for any IList.
 * AddRange and Sort use List<T>'s own methods when the list is one, and otherwise work item by
 * item. InitSeed must run before RandomElementByWeight is called without a nonzero rn.
 */
using System;
using System.Linq;
using System.Collections.Generic;

#region ExtensionClasses
public static class ListExtensions
{
    #region Fields and Init
    /// <summary>
    /// Shared by every caller and null until InitSeed runs.
    /// </summary>
    private static System.Random rnd; 
    public static void InitSeed(int seed)
    {
        rnd = new System.Random(seed);
    }
    #endregion
    #region Linq

    //Randomly iterates a collection based on a weight assigned to each item in a returnable manner
    public static T RandomElementByWeight<T>(this IEnumerable<T> sequence, Func<T, float> weightSelector, float rn = 0f)
    {
        float totalWeight = sequence.Sum(weightSelector);
        // The weight we are after...
        float itemWeightIndex = 0f;
        // rn is a fraction of the total weight, and 0 means draw one from rnd, so an explicit 0
        // cannot be requested.
        if (rn == 0f)
        {
            itemWeightIndex = (float)rnd.NextDouble() * totalWeight;
        } else
        {
            itemWeightIndex = rn * totalWeight;
        }

        float currentWeightIndex = 0f;

        // With weights 1, 3 and 6 the total is 10. An rn of 0.25 gives a target of 2.5, the
        // running sums are 1 and then 4, so the second item is returned.
        foreach (var item in from weightedItem in sequence select new { Value = weightedItem, Weight = weightSelector(weightedItem) })
        {
            currentWeightIndex += item.Weight;

            // If we've hit or passed the weight we are after for this item then it's the one we want....
            if (currentWeightIndex >= itemWeightIndex)
                return item.Value;
        }
        
        // Reached for an empty sequence, or when the target passes every running sum, as with an
        // rn above 1.
        return default(T);
    }
    #endregion

    #region Loops
    public static void ForEach<T>(this IEnumerable<T> list, Action<T> action)
    {
        if (action == null) return;

        foreach (var t in list)
        {
            action(t);
        }
    }

    /// <summary>
    /// List arguments bind to this overload, which indexes by position and rereads Count on each
    /// pass.
    /// </summary>
    public static void ForEach<T>(this List<T> list, Action<T> action)
    {
        if (action == null) return;

        for (int i = 0; i < list.Count; i++)
        {
            action(list[i]);
        }
    }
    #endregion 

    #region List methods

    public static void AddRange<T>(this IList<T> list, IEnumerable<T> collection)
    {
        if (list is List<T>)
        {
            var l = (List<T>)list;
            l.AddRange(collection);
        } else {
            foreach (var item in collection)
            {
                list.Add(item);
            }
        }
    }

    public static void Sort<T>(this IList<T> list, Comparison<T> comparison)
    {
        if (list is List<T>)
        {
            var l = (List<T>)list;
            l.Sort(comparison);
        }
        else
        {
            // Other lists are sorted in a copy and written back index by index, so the caller's
            // instance is the one that ends up sorted.
            var arr = new List<T>(list);
            arr.Sort(comparison);
            for (int i = 0; i < list.Count; i++)
            {
                list[i] = arr[i];
            }
        }
    }

    public static void Sort<T>(this IList<T> list)
    {
        if (list is List<T>)
        {
            var l = (List<T>)list;
            l.Sort();
        }
        else
        {
            var arr = new List<T>(list);
            arr.Sort();
            for (int i = 0; i < list.Count; i++)
            {
                list[i] = arr[i];
            }
        }
    }
    #endregion
}

#endregion
