/*
 * Compares two strings the way a file list sorts names. Compare walks both strings in step,
 * comparing letters case-insensitively and other symbols by character code. It hands each pair of
 * digit runs to CompareNum, which uses ScanNumEnd to find a run's end and its first non-zero
 * digit, so runs compare by numeric value. Null sorts before empty, and empty sorts before
 * anything else.
 */
namespace TSSplitter
{
    /// <summary>
    /// String comparison class to sort strings like the Explorer
    /// </summary>
    public class StringLogicalComparer
    {
        /// <summary>
        /// String logical sort
        /// </summary>
        public static int Compare(string s1, string s2)
        {
            //get rid of special cases
            if (s1 == null && s2 == null)
                return 0;
            if (s1 == null)
                return -1;
            if (s2 == null)
                return 1;
            if (s1.Equals(string.Empty) && s2.Equals(string.Empty))
                return 0;
            if (s1.Equals(string.Empty))
                return -1;
            if (s2.Equals(string.Empty))
                return 1;
            //WEIRD CHARS
            if (char.IsLetterOrDigit(s1, 0) && !char.IsLetterOrDigit(s2, 0))
                return 1;
            else if (!char.IsLetterOrDigit(s1, 0))
                if (char.IsLetterOrDigit(s2, 0))
                    return -1;

            // By here, a string opening with a letter or digit sorts after one opening with
            // anything else; below, digits also sort before letters and symbols, and letters after
            // symbols.
            int len1 = s1.Length;
            int len2 = s2.Length;
            int marker1 = 0;
            int marker2 = 0;

            // Walk through two the strings with two markers.
            while (marker1 < len1 && marker2 < len2)
            {
                // Branch on chars in both strings, compare at index
                // if not equal, branch on int, put zeros padding first on smaller string

                if (!char.IsDigit(s1[marker1]) && !char.IsDigit(s2[marker2]))
                {
                    //Character are not numbers
                    if ((char.IsLetter(s1[marker1]) && char.IsLetter(s2[marker2])) ||
                       (!char.IsLetter(s1[marker1]) && !char.IsLetter(s2[marker2])))
                    {
                        int result;

                        if (char.IsLetter(s1[marker1]) && char.IsLetter(s2[marker2]))
                        {
                            result = char.ToLower(s1[marker1]).CompareTo(char.ToLower(s2[marker2]));
                        }
                        else
                        {
                            result = s1[marker1].CompareTo(s2[marker2]);
                        }

                        if (result != 0)
                            return result;

                    }
                    else if (char.IsLetter(s1[marker1]) && !char.IsLetter(s2[marker2]))
                        return 1;
                    else
                        if (!char.IsLetter(s1[marker1]) && char.IsLetter(s2[marker2]))
                            return -1;
                }
                else if (char.IsDigit(s1[marker1]) && char.IsDigit(s2[marker2]))
                {
                    //Both are digits, line up the start and ends of the digit sets and compare
                    int result = CompareNum(s1, ref marker1, s2, ref marker2);
                    // For "file9" against "file10", the runs "9" and "10" differ in significant
                    // length, so -1 comes back and file9 sorts first.
                    if (result != 0)
                        return result;
                }
                else if (char.IsDigit(s1[marker1]))
                    return -1;
                else if (char.IsDigit(s2[marker2]))
                    return 1;

                marker1++;
                marker2++;

                // When both strings end together every position matched; otherwise the one that
                // ran out first sorts first, so "ab" precedes "abc".
                if (marker1 >= s1.Length && marker2 >= s2.Length)
                    return 0;

                if (marker1 >= s1.Length)
                    return -1;

                if (marker2 >= s2.Length)
                    // shorter strings are first
                    return 1;
            }

            return -1;
        }

        /// <summary>
        /// Expects i1 and i2 to index digits. Runs are ranked by count of significant digits, then
        /// digit by digit, and equal values fall back to the count of leading zeros.
        /// </summary>
        private static int CompareNum(string s1, ref int i1, string s2, ref int i2)
        {
            int nzStart1 = i1, nzStart2 = i2; // nzStart -> non zero start
            int end1 = i1, end2 = i2;

            ScanNumEnd(s1, i1, ref end1, ref nzStart1);
            ScanNumEnd(s2, i2, ref end2, ref nzStart2);

            int start1 = i1;
            // Leaves each marker on its run's last digit so the caller's increment lands just past
            // the number.
            i1 = end1 - 1;

            int start2 = i2;
            i2 = end2 - 1;

            int len1 = end1 - nzStart1;
            int len2 = end2 - nzStart2;

            if (len1 < len2)
                return -1;
            if (len1 > len2)
                return 1;

            // Lengths match here, so j2 stays in range; an all-zero run has no significant digits
            // and skips the loop.
            int j1 = nzStart1;
            int j2 = nzStart2;
            int result;
            while (j1 <= i1)
            {
                result = s1[j1].CompareTo(s2[j2]);
                if(result != 0)
                    return result;
                j1++;
                j2++;
            }

            // Total lengths including zeros break ties: "007" (3) against "7" (1) returns -1.
            len1 = end1 - start1;
            len2 = end2 - start2;

            if (len1 == len2)
                return 0;
            if (len1 > len2)
                return -1;

            return 1;
        }

        /// <summary>
        /// Sets end just past the digit run at start and nzStart on its first non-zero digit; for
        /// "0040x" end is 4 and nzStart 2.
        /// </summary>
        private static void ScanNumEnd(string s, int start, ref int end, ref int nzStart)
        {
            nzStart = start;
            end = start;

            bool countZeros = true;
            while (char.IsDigit(s, end))
            {
                if (countZeros && s[end].Equals('0'))
                    nzStart++;
                else
                    countZeros = false;

                end++;
                // Stops at the string's end, since char.IsDigit throws for an index past it.
                if (end >= s.Length)
                    break;
            }
        }
    }
}
