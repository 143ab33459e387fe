/*
 * Keeps one process-wide table of string keys and integer tallies shared by all callers. Increment
 * creates or bumps an entry, Decrement lowers only existing ones, and Reset is the only way
 * entries leave. Count, Total and BuildFrequentReport all read the same table, and the last two
 * keep just the entries above a looked-up threshold.
 */
using System.Collections.Generic;
using System.Text;

namespace Utilities
{
    internal static class CallCounter
    {
        private static Dictionary<string, int> counts = new Dictionary<string, int>();

        internal static int Count
        {
            get
            {
                // This is the number of distinct keys added since the last Reset, whatever their
                // tallies.
                return counts.Count;
            }
        }

        internal static string BuildFrequentReport()
        {
            var builder = new StringBuilder();
            foreach (var entry in counts)
            {
                // Keys are written one per line in the dictionary's enumeration order, which is
                // not sorted.
                if (entry.Value > ConstantLookup.GetValue(1948))
                {
                    builder.AppendLine(entry.Key);
                }
            }
            return builder.ToString();
        }

        internal static void Reset()
        {
            counts.Clear();
        }

        internal static int Total
        {
            get
            {
                int total = ConstantLookup.GetValue(1952);
                foreach (int value in counts.Values)
                {
                    if (value > ConstantLookup.GetValue(1956))
                    {
                        // Adds a looked-up amount per qualifying key rather than that key's tally,
                        // so this counts entries above the threshold, not calls.
                        total += ConstantLookup.GetValue(1960);
                    }
                }
                return total;
            }
        }

        internal static void Increment(string key)
        {
            // A null key makes ContainsKey throw ArgumentNullException here.
            if (counts.ContainsKey(key))
            {
                int value;
                if (counts.TryGetValue(key, out value))
                {
                    counts[key] = value + ConstantLookup.GetValue(1964);
                }
            }
            else
            {
                counts.Add(key, ConstantLookup.GetValue(1968));
            }
        }

        internal static void Decrement(string key)
        {
            // Unknown keys are ignored rather than added, and nothing clamps or removes an entry
            // whose tally keeps falling.
            if (counts.ContainsKey(key))
            {
                int value;
                if (counts.TryGetValue(key, out value))
                {
                    counts[key] = value - ConstantLookup.GetValue(1972);
                }
            }
        }
    }
}
