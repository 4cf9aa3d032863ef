using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace norleVo.Common
{
    /// <summary>
    /// Writes the tagged records of the project, settings and update files: a one-byte tag, an
    /// Int32 (little-endian) payload length, then the payload. Tags 0x80-0x9F are markers that
    /// the callers write alone, with no length or payload.
    /// </summary>
    public static class WriteFiles
    {
        public static void WriteHeader(Stream fs, string header)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(header);
            fs.Write(bytes, 0, bytes.Length);
        }

        public static void WriteInt(Stream fs, byte tag, int val)
        {
            WriteByteArray(fs, tag, BitConverter.GetBytes(val));
        }

        public static void WriteLong(Stream fs, byte tag, long val)
        {
            WriteByteArray(fs, tag, BitConverter.GetBytes(val));
        }

        public static void WriteBool(Stream fs, byte tag, bool val)
        {
            WriteByteArray(fs, tag, new[] { val ? (byte)1 : (byte)0 });
        }

        public static void WriteDateTime(Stream fs, byte tag, DateTime val)
        {
            WriteLong(fs, tag, val.ToBinary());
        }

        public static void WriteString(Stream fs, byte tag, string val)
        {
            WriteByteArray(fs, tag, Encoding.UTF8.GetBytes(val ?? string.Empty));
        }

        /// <summary>One record with the same tag for each string.</summary>
        public static void WriteStrings(Stream fs, byte tag, List<string> strings)
        {
            foreach (string s in strings)
                WriteString(fs, tag, s);
        }

        /// <summary>Like WriteString, but writes nothing at all for a null or empty string.</summary>
        public static void WriteDeprecatedString(Stream fs, byte tag, string val)
        {
            if (!string.IsNullOrEmpty(val))
                WriteString(fs, tag, val);
        }

        public static void WriteByteArray(Stream fs, byte tag, byte[] val)
        {
            fs.WriteByte(tag);
            fs.Write(BitConverter.GetBytes(val.Length), 0, 4);
            fs.Write(val, 0, val.Length);
        }
    }

    /// <summary>
    /// Reads what WriteFiles writes. The tag byte has already been read by the caller.
    /// </summary>
    public static class ReadFiles
    {
        public static bool IsHeaderValid(Stream fs, string header)
        {
            byte[] expected = Encoding.UTF8.GetBytes(header);
            byte[] read = new byte[expected.Length];

            if (fs.Read(read, 0, read.Length) != read.Length)
                return false;

            for (int i = 0; i < read.Length; i++)
                if (read[i] != expected[i])
                    return false;

            return true;
        }

        /// <summary>True at the end byte, or once the stream is exhausted (a cut-off file).</summary>
        public static bool ReachedEndByte(Stream fs, byte b, byte endByte)
        {
            return b == endByte || fs.Position >= fs.Length;
        }

        /// <summary>Skips a record, or nothing for a marker tag (0x80-0x9F).</summary>
        public static void SkipField(Stream fs, byte tag)
        {
            if (tag >= 0x80 && tag <= 0x9F)
                return;

            int length = ReadLength(fs);
            fs.Position = Math.Min(fs.Length, fs.Position + length);
        }

        public static int ReadInt(Stream fs)
        {
            return BitConverter.ToInt32(ReadByteArray(fs), 0);
        }

        public static long ReadLong(Stream fs)
        {
            return BitConverter.ToInt64(ReadByteArray(fs), 0);
        }

        public static bool ReadBool(Stream fs)
        {
            return ReadByteArray(fs)[0] != 0;
        }

        public static DateTime ReadDateTime(Stream fs)
        {
            return DateTime.FromBinary(ReadLong(fs));
        }

        public static string ReadString(Stream fs)
        {
            return Encoding.UTF8.GetString(ReadByteArray(fs));
        }

        public static string ReadDeprecatedString(Stream fs)
        {
            return ReadString(fs);
        }

        public static byte[] ReadByteArray(Stream fs)
        {
            int length = ReadLength(fs);
            byte[] data = new byte[length];
            int read = 0, n;

            while (read < length && (n = fs.Read(data, read, length - read)) > 0)
                read += n;

            if (read != length)
                throw new EndOfStreamException("The file ends in the middle of a record.");

            return data;
        }

        static int ReadLength(Stream fs)
        {
            byte[] len = new byte[4];

            if (fs.Read(len, 0, 4) != 4)
                throw new EndOfStreamException("The file ends in the middle of a record.");

            int length = BitConverter.ToInt32(len, 0);

            if (length < 0)
                throw new InvalidDataException("A record has a negative length.");

            return length;
        }
    }
}
