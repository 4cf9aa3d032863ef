using System;
using System.Collections.Generic;

namespace obteNix
{
    /// <summary>
    /// The trial period, kept in the settings: it counts the real days since the first use.
    /// </summary>
    public class Trial
    {
        const int TrialLength = 30;

        // the stored date is the DateTime.ToBinary bytes under this mask
        static readonly byte[] Mask = { 0x5A, 0xC3, 0x1E, 0x97, 0x64, 0x2B, 0xF0, 0x8D };

        public int VersionFrom;
        public byte[] EncryptedDate;
        public byte[] EncryptedDaysUsed;
        public List<byte[]> ExtensionsUsed;
        public bool ContinuousDays;

        /// <summary>
        /// The days left, never below 0. Before the first use it is the whole trial length; a
        /// stored date that can't be read, or one later than today, counts as expired.
        /// </summary>
        public int GetTrialDaysLeft()
        {
            if (EncryptedDate == null)
                return TrialLength;

            DateTime firstUse;
            try
            {
                firstUse = DateTime.FromBinary(BitConverter.ToInt64(Crypt(EncryptedDate), 0)).Date;
            }
            catch (Exception)
            {
                return 0;
            }

            int daysUsed = (DateTime.Today - firstUse).Days;

            if (daysUsed < 0)
                return 0;

            return Math.Max(0, TrialLength - daysUsed);
        }

        /// <summary>Records the first use (today) if none is recorded yet.</summary>
        public void UseTrial()
        {
            if (EncryptedDate == null)
                EncryptedDate = Crypt(BitConverter.GetBytes(DateTime.Today.ToBinary()));
        }

        static byte[] Crypt(byte[] data)
        {
            if (data.Length != Mask.Length)
                throw new FormatException("The trial date is not valid.");

            byte[] result = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
                result[i] = (byte)(data[i] ^ Mask[i]);

            return result;
        }
    }
}
