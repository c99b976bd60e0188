// Stand-in for the LucidTools RandomKit asset-store helper (AnnulusGames.LucidTools.RandomKit).
// Written from what src/ calls: a list of items with weights and a weighted random pick through
// UnityEngine.Random.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnnulusGames.LucidTools.RandomKit
{
    [Serializable]
    public class WeightedList<T>
    {
        [SerializeField]
        List<T> items = new List<T>();

        [SerializeField]
        List<float> weights = new List<float>();

        public void Add(T item, float weight)
        {
            items.Add(item);
            weights.Add(weight);
        }

        /// <summary>An item picked with chance in proportion to its weight.</summary>
        public T RandomElement()
        {
            float total = 0;
            foreach (float w in weights)
            {
                total += w;
            }
            float pick = UnityEngine.Random.value * total;
            for (int i = 0; i < items.Count; i++)
            {
                pick -= weights[i];
                if (pick < 0 || i == items.Count - 1)
                {
                    return items[i];
                }
            }
            throw new InvalidOperationException("The list is empty.");
        }
    }
}
