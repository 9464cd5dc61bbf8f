using System.Collections.Generic;
using UnityEngine;

public static class CCRandom
{
    public static bool Bool
    {
        get { return Random.Range(0, 2) == 0; }
    }

    // The end is exclusive.
    public static int Range(int min, int max)
    {
        return Random.Range(min, max);
    }

    public static float Range(float min, float max)
    {
        return Random.Range(min, max);
    }

    /// <summary>
    /// Index of a weight, picked with chance proportional to it: (55, 45) gives 0 55% of the time.
    /// </summary>
    public static int RandomByWeight(params int[] weights)
    {
        int total = 0;
        foreach (int w in weights)
            total += w;

        int pick = Random.Range(0, total);
        for (int i = 0; i < weights.Length; i++)
        {
            if (pick < weights[i])
                return i;
            pick -= weights[i];
        }
        return weights.Length - 1;
    }

    public static T GetRandomItem<T>(this List<T> list)
    {
        return list[Random.Range(0, list.Count)];
    }
}
