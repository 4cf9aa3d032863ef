// Stand-in for the native delta encoder DeltaCompress.dll: a small managed encoder that writes the
// new file as a patch against the old one. Patch format (its own): the ASCII bytes "DLT1", the old
// and the new file's lengths (Int32), then operations up to the end of the file: 0 = ADD (Int32
// length, the bytes), 1 = COPY (Int32 offset in the old file, Int32 length). Integers are little
// endian. The updater client, outside this project, applies it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using norleVo.Common;

namespace obteNix
{
    public static class DeltaCompress
    {
        const ulong HashBase = 1099511628211;

        /// <summary>
        /// Encodes newFile against oldFile into destFile. Blocks of the old file are indexed by a
        /// rolling hash; each match in the new file is extended as far as it goes and becomes a
        /// COPY, and bytes between matches become ADDs. A higher level indexes smaller blocks
        /// (finer matches, a bigger index). Reports (100, true, false) when done and (0, true,
        /// true) on failure; when isCancelled answers true it stops, leaving destFile partial.
        /// </summary>
        public static void Encode(DeltaDLLProgress deltaProgress, IsCancelledDelegate isCancelled, string oldFile, string newFile, string destFile, int level)
        {
            try
            {
                // made first, so that a failed encoding still leaves the file the caller expects
                using (var writer = new BinaryWriter(File.Create(destFile)))
                {
                    byte[] oldData = File.ReadAllBytes(oldFile), newData = File.ReadAllBytes(newFile);

                    int blockSize = 1 << Math.Max(4, 10 - level);
                    while (oldData.Length / blockSize > 1 << 22)
                        blockSize *= 2;

                    ulong topPower = 1;
                    for (int i = 1; i < blockSize; i++)
                        topPower = unchecked(topPower * HashBase);

                    // the first offset of each distinct block of the old file
                    var index = new Dictionary<ulong, int>();
                    for (int offset = 0; offset + blockSize <= oldData.Length; offset += blockSize)
                    {
                        ulong blockHash = Hash(oldData, offset, blockSize);
                        if (!index.ContainsKey(blockHash))
                            index.Add(blockHash, offset);
                    }

                    writer.Write(Encoding.ASCII.GetBytes("DLT1"));
                    writer.Write(oldData.Length);
                    writer.Write(newData.Length);

                    int pos = 0, addStart = 0, nextPoll = 0;
                    ulong hash = newData.Length >= blockSize ? Hash(newData, 0, blockSize) : 0;

                    while (pos + blockSize <= newData.Length)
                    {
                        if (pos >= nextPoll)
                        {
                            if (isCancelled())
                                return;

                            deltaProgress((int)(pos * 100L / newData.Length), false, false);
                            nextPoll = pos + (1 << 16);
                        }

                        if (index.TryGetValue(hash, out int oldPos) && Same(oldData, oldPos, newData, pos, blockSize))
                        {
                            int length = blockSize;
                            while (pos + length < newData.Length && oldPos + length < oldData.Length
                                   && oldData[oldPos + length] == newData[pos + length])
                                length++;

                            // take back the bytes before the match that the old file also holds
                            while (pos > addStart && oldPos > 0 && oldData[oldPos - 1] == newData[pos - 1])
                            {
                                pos--;
                                oldPos--;
                                length++;
                            }

                            WriteAdd(writer, newData, addStart, pos - addStart);
                            writer.Write((byte)1);
                            writer.Write(oldPos);
                            writer.Write(length);

                            pos += length;
                            addStart = pos;

                            if (pos + blockSize <= newData.Length)
                                hash = Hash(newData, pos, blockSize);
                        }
                        else
                        {
                            if (pos + blockSize < newData.Length)
                                hash = unchecked((hash - newData[pos] * topPower) * HashBase + newData[pos + blockSize]);

                            pos++;
                        }
                    }

                    WriteAdd(writer, newData, addStart, newData.Length - addStart);
                }

                deltaProgress(100, true, false);
            }
            catch (Exception)
            {
                deltaProgress(0, true, true);
            }
        }

        static ulong Hash(byte[] data, int offset, int length)
        {
            ulong hash = 0;
            for (int i = offset; i < offset + length; i++)
                hash = unchecked(hash * HashBase + data[i]);
            return hash;
        }

        static bool Same(byte[] a, int aOffset, byte[] b, int bOffset, int length)
        {
            for (int i = 0; i < length; i++)
                if (a[aOffset + i] != b[bOffset + i])
                    return false;
            return true;
        }

        static void WriteAdd(BinaryWriter writer, byte[] data, int offset, int length)
        {
            if (length == 0)
                return;

            writer.Write((byte)0);
            writer.Write(length);
            writer.Write(data, offset, length);
        }
    }
}
