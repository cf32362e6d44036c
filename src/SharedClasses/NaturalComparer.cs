using System;
using System.Collections.Generic;

namespace SharedClasses
{
    /// <summary>
    /// Orders file names as a person would: runs of digits compare by their number, so "2.png"
    /// comes before "10.png"; other text compares without regard to case. Callers create it in a
    /// using block; it holds nothing to release.
    /// </summary>
    public class NaturalComparer : IComparer<string>, IDisposable
    {
        public int Compare(string x, string y)
        {
            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                int result;
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int startX = i, startY = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    result = CompareNumbers(x.Substring(startX, i - startX), y.Substring(startY, j - startY));
                }
                else
                {
                    int startX = i, startY = j;
                    while (i < x.Length && !char.IsDigit(x[i])) i++;
                    while (j < y.Length && !char.IsDigit(y[j])) j++;
                    result = string.Compare(x.Substring(startX, i - startX), y.Substring(startY, j - startY), StringComparison.OrdinalIgnoreCase);
                }
                if (result != 0)
                    return result;
            }
            // One name is a prefix of the other (the shorter comes first); names equal in this
            // order, such as "a01" and "a1", are told apart by their characters.
            if (i < x.Length || j < y.Length)
                return i < x.Length ? 1 : -1;
            return string.CompareOrdinal(x, y);
        }

        /// <summary>
        /// Compares two digit runs by value without parsing, so runs of any length work: leading
        /// zeros are dropped, then the longer run is the larger number, and runs of one length
        /// compare digit by digit.
        /// </summary>
        private static int CompareNumbers(string a, string b)
        {
            a = a.TrimStart('0');
            b = b.TrimStart('0');
            if (a.Length != b.Length)
                return a.Length.CompareTo(b.Length);
            return string.CompareOrdinal(a, b);
        }

        public void Dispose()
        {
        }
    }
}
