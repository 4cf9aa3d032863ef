using System;
using System.Collections.Generic;

namespace norleVo.Common
{
    public static class VersionTools
    {
        // ranked words, all below any number: alpha < beta < rc < release
        static readonly string[] Words = { "alpha", "beta", "rc", "release" };

        /// <summary>
        /// Compares two versions such as "1.10", "1.9" or "1.1 beta 1": numbers as numbers
        /// (1.10 is newer than 1.9), words by their rank. Less than 0 when a is older, 0 when
        /// equal, more than 0 when a is newer.
        /// </summary>
        public static int Compare(string a, string b)
        {
            List<int> pa = Parts(a), pb = Parts(b);

            for (int i = 0; i < Math.Max(pa.Count, pb.Count); i++)
            {
                // A missing part is 0 against a number ("1.1" = "1.1.0") and a release against a
                // word ("1.1" is newer than "1.1 beta 1").
                int x = i < pa.Count ? pa[i] : (pb[i] >= 0 ? 0 : -1);
                int y = i < pb.Count ? pb[i] : (pa[i] >= 0 ? 0 : -1);

                if (x != y)
                    return x.CompareTo(y);
            }

            return 0;
        }

        // Numbers stay as they are; words become negatives, "release" being -1 and unknown
        // words lowest.
        static List<int> Parts(string version)
        {
            List<int> parts = new List<int>();
            version = (version ?? string.Empty).ToLowerInvariant();

            for (int i = 0; i < version.Length;)
            {
                int start = i;

                if (char.IsDigit(version[i]))
                {
                    while (i < version.Length && char.IsDigit(version[i])) i++;
                    parts.Add(int.Parse(version.Substring(start, Math.Min(i - start, 9))));
                }
                else if (char.IsLetter(version[i]))
                {
                    while (i < version.Length && char.IsLetter(version[i])) i++;
                    parts.Add(Array.IndexOf(Words, version.Substring(start, i - start)) - Words.Length);
                }
                else
                    i++;
            }

            return parts;
        }
    }
}
