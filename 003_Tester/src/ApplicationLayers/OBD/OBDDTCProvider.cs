/*
 * Reads, clears and translates OBD trouble codes through the shared Mobydick2600 instance. Each
 * ECU's reply is cut into five-character code windows, and ParseSAE turns each window into SAE
 * text. A description for each code comes from an embedded XML table. GenerateDtcBytes converts in
 * the other direction. Parse errors on single windows are swallowed, so a malformed reply yields
 * fewer codes rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Shared;
using DiagDataModel;
using System.Xml.Linq;
using DiagInterfaces;
using NLog;
using System.Reflection;
using Tester.ApplicationLayers;

namespace Tester.ApplicationLayers.OBD
{
    public class OBDDTCProvider : DTCProviderBase
    {
        public override List<DTC> GetAllDtcs()
        {
            var dtc_list = GetDtcByMode("03", "Stored");
            // Stored codes come first, then pending ones; each DTC keeps its Status, so the two
            // groups stay distinguishable after merging.
            dtc_list.AddRange(GetDtcByMode("07", "Pending"));
            return dtc_list;
        }

        public override void ClearDtcs()
        {
            // The reply is discarded, so whether the clear took effect is only seen by reading the
            // codes again.
            Mobydick2600.Instance.GetResponseByEcuAddress("04");
        }

        private List<DTC> GetDtcByMode(string mode, string status)
        {
            var trouble_codes = new List<DTC>();
            var responses = Mobydick2600.Instance.GetResponseByEcuAddress(mode);

            foreach (var key in responses.Keys)
            {
                // Steps six characters per code. For a trimmed reply laid out as "01 33 00 00",
                // the windows are "01 33" at 0 and "00 00" at 6. The loop bound uses the untrimmed
                // length, so a window past the end throws and the empty catch drops it.
                for (int i = 0; i < responses[key].Length; i += 6)
                {
                    try
                    {
                        // The reply is re-read and re-trimmed on every pass, so the
                        // three-character prefix is dropped once per window and not cumulatively.
                        var raw_response = responses[key];
                        if (raw_response.StartsWith("43") || raw_response.StartsWith("47"))
                            raw_response = raw_response.Substring(3);

                        var dtc = new DTC();
                        dtc.SAECode = ParseSAE(raw_response.Substring(i, 5));
                        dtc.ECU = key;
                        dtc.Status = status;

                        // An all-zero window parses to P0000 and is skipped, so padding produces
                        // no entry.
                        if (!dtc.SAECode.Equals("P0000"))
                        {
                            dtc.Description = GetDtcDescBySae(dtc.SAECode);
                            trouble_codes.Add(dtc);
                        }
                    }
                    catch { }

                }
            }

            return trouble_codes;
        }

        /// <summary>
        /// Opens and parses the embedded Dtc.xml on every call. It returns the description
        /// attribute of the first DTC element whose sae_code matches exactly. With no match,
        /// ElementAt throws and the empty string is returned.
        /// </summary>
        public static string GetDtcDescBySae(string sae_code)
        {
            using var resource_stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Tester.Data.OBD.Dtc.xml");
            var doc = XDocument.Load(resource_stream);
            var descriptions = doc.Descendants("DTCS").Descendants("DTC").Where(c => ((string)c.Attribute("sae_code")).Equals(sae_code)).Select(c => c.Attribute("description"));

            var dtc_desc = "";
            try
            {
                // The Where filter runs lazily here, so errors while filtering are caught along
                // with the no-match case.
                dtc_desc = descriptions.ElementAt(0).Value;
            }
            catch (Exception)
            {
            }

            return dtc_desc;
        }


        /// <summary>
        /// Two bytes to SAE text: the top 2 bits pick P/C/B/U, the next 2 the first digit, then
        /// three 4-bit hex digits; for example 0x0133 gives P0133 and 0x0A80 gives P0A80.
        /// </summary>
        public static string ParseSAE(string dtc_str)
        {
            // Later steps index up to bit 16, so the input must yield at least sixteen bit
            // characters. Otherwise Substring throws, and GetDtcByMode's catch absorbs it.
            var dtc_bits = Utils.GetBitsFromByte(dtc_str);

            // Parse malfunction type
            var sae_code = "";

            if (dtc_bits.Substring(0, 2).Equals("00"))
                sae_code += "P";

            if (dtc_bits.Substring(0, 2).Equals("01"))
                sae_code += "C";

            if (dtc_bits.Substring(0, 2).Equals("10"))
                sae_code += "B";

            if (dtc_bits.Substring(0, 2).Equals("11"))
                sae_code += "U";

            if (dtc_bits.Substring(2, 2).Equals("00"))
                sae_code += "0";

            if (dtc_bits.Substring(2, 2).Equals("01"))
                sae_code += "1";

            if (dtc_bits.Substring(2, 2).Equals("10"))
                sae_code += "2";

            if (dtc_bits.Substring(2, 2).Equals("11"))
                sae_code += "3";

            // Each four-bit group becomes one uppercase hex digit through ToString("X"); for
            // example, 1010 gives A.
            sae_code += ((int)Utils.ConvertBitsToDouble(dtc_bits.Substring(4, 4), 1, 0)).ToString("X");
            sae_code += ((int)Utils.ConvertBitsToDouble(dtc_bits.Substring(8, 4), 1, 0)).ToString("X");
            sae_code += ((int)Utils.ConvertBitsToDouble(dtc_bits.Substring(12, 4), 1, 0)).ToString("X");
            return sae_code;
        }

        /// <summary>
        /// Inverse of ParseSAE: the letter and the first digit give two bits each, and the last
        /// three characters four bits each. For example, P0133 gives 00 00 0001 0011 0011, which is
        /// 307, passed to DecimalToHex. A first letter or digit outside the listed ones adds no
        /// bits, which shortens the bit string.
        /// </summary>
        public static string GenerateDtcBytes(string sae_code)
        {
            var dtc_bits = "";
            
            if (sae_code[0] == 'P')
                dtc_bits += "00";
            else if (sae_code[0] == 'C')
                dtc_bits += "01";
            else if (sae_code[0] == 'B')
                dtc_bits += "10";
            else if (sae_code[0] == 'U')
                dtc_bits += "11";

            if (sae_code[1] == '0')
                dtc_bits += "00";
            else if (sae_code[1] == '1')
                dtc_bits += "01";
            else if (sae_code[1] == '2')
                dtc_bits += "10";
            else if (sae_code[1] == '3')
                dtc_bits += "11";

            // Only 0 to 9 are accepted here, so a code with a hex letter in these positions, such
            // as P0A80, throws FormatException.
            dtc_bits += GetDtcCharBits(sae_code[2]);
            dtc_bits += GetDtcCharBits(sae_code[3]);
            dtc_bits += GetDtcCharBits(sae_code[4]);

            var num = Utils.ConvertBitsToDouble(dtc_bits, 1, 0);
            return Utils.DecimalToHex((int)num, false);
        }

        private static string GetDtcCharBits(char dtc_char)
        {
            if (dtc_char == '0')
                return "0000";
            if (dtc_char == '1')
                return "0001";
            if (dtc_char == '2')
                return "0010";
            if (dtc_char == '3')
                return "0011";
            if (dtc_char == '4')
                return "0100";
            if (dtc_char == '5')
                return "0101";
            if (dtc_char == '6')
                return "0110";
            if (dtc_char == '7')
                return "0111";
            if (dtc_char == '8')
                return "1000";
            if (dtc_char == '9')
                return "1001";
            else
                throw new FormatException();
        }
    }
}
