/*
 * Compares byte arrays by content so they can serve as keys in hashed collections. Equals treats
 * two nulls as equal and one null as unequal, then checks lengths and walks the elements, taking
 * every verdict it returns and the loop's start and step from ConstantLookup. GetHashCode sums the
 * visited bytes onto a looked-up seed.
 */
using System;
using System.Collections.Generic;

namespace Utilities
{
    internal sealed class ByteArrayComparer : IEqualityComparer<byte[]>
    {
        public ByteArrayComparer()
        {
        }

        public bool Equals(byte[] left, byte[] right)
        {
            if (left == null || right == null)
            {
                return left == right;
            }

            // Differing lengths end the comparison before any element is read, so the loop below
            // never indexes past the shorter array.
            if (left.Length != right.Length)
            {
                return ConstantLookup.GetValue(1904) != 0;
            }
            for (int index = ConstantLookup.GetValue(1908); index < left.Length; index += ConstantLookup.GetValue(1916))
            {
                if (left[index] != right[index])
                {
                    return ConstantLookup.GetValue(1912) != 0;
                }
            }
            return ConstantLookup.GetValue(1920) != 0;
        }

        public int GetHashCode(byte[] key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(ResourceFormatter.Format(ResourceStrings.GetString(51293)));
            }
            int hash = ConstantLookup.GetValue(1924);
            for (int index = ConstantLookup.GetValue(1928); index < key.Length; index += ConstantLookup.GetValue(1932))
            {
                // A plain sum ignores byte order, so arrays holding the same bytes in another
                // order land in the same bucket and are told apart by Equals.
                hash += key[index];
            }
            return hash;
        }
    }
}
