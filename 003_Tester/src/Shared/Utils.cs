using System;
using System.Linq;
using System.Text;

namespace Shared
{
    /// <summary>
    /// Hex and bit helpers for the replies of the interface. Bit strings hold the highest bit first.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// "41 0C 1F 40" to its bytes; empty parts are ignored, each pair of digits is one byte.
        /// </summary>
        public static byte[] StringToByte(string hex)
        {
            return hex.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .SelectMany(part => Enumerable.Range(0, (part.Length + 1) / 2)
                    .Select(i => Convert.ToByte(part.Substring(i * 2, Math.Min(2, part.Length - i * 2)), 16)))
                .ToArray();
        }

        /// <summary>
        /// "01 33" gives "0000000100110011": eight characters a byte, highest bit first.
        /// </summary>
        public static string GetBitsFromByte(string hex)
        {
            return string.Concat(StringToByte(hex).Select(b => Convert.ToString(b, 2).PadLeft(8, '0')));
        }

        public static string ByteToHex(byte value)
        {
            return value.ToString("X2");
        }

        /// <summary>
        /// Upper-case hex with no separator: { 0x0A, 0x1F } gives "0A1F".
        /// </summary>
        public static string BytesToHex(byte[] bytes)
        {
            return string.Concat(bytes.Select(ByteToHex));
        }

        public static double ConvertBitsToDouble(string bits, double resolution, double offset)
        {
            return Convert.ToInt64(bits, 2) * resolution + offset;
        }

        /// <summary>
        /// Upper-case hex with an even number of digits: 0x0133 gives "0133", or "01 33" when spaced.
        /// </summary>
        public static string DecimalToHex(int value, bool spaced)
        {
            string hex = value.ToString("X");
            if (hex.Length % 2 != 0) hex = "0" + hex;
            if (!spaced) return hex;

            var result = new StringBuilder();
            for (int i = 0; i < hex.Length; i += 2)
            {
                if (i > 0) result.Append(' ');
                result.Append(hex, i, 2);
            }
            return result.ToString();
        }
    }
}
