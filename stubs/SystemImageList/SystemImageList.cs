// Stand-in for the Windows shell's system image list (one icon per file type). It hands out one
// index per kind of entry (folders, and files by extension), in the order first asked for.
using System.Collections.Generic;
using System.IO;

namespace obteNix.Icons
{
    public class SystemImageList
    {
        readonly Dictionary<string, int> indexes = new Dictionary<string, int>();

        public int IconIndex(string path)
        {
            return IconIndex(path, false);
        }

        public int IconIndex(string path, bool isFolder)
        {
            // "/" can't be in an extension, so it keys folders apart from every file type
            string key = isFolder ? "/" : Path.GetExtension(path).ToLowerInvariant();

            if (!indexes.TryGetValue(key, out int index))
                indexes.Add(key, index = indexes.Count);

            return index;
        }
    }
}
