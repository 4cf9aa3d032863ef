using System.Collections.Generic;
using System.IO;

namespace norleVo.Common
{
    /// <summary>
    /// The server file: the newest version, and for each older version the package that updates
    /// it, with the sites it can be downloaded from.
    /// </summary>
    public class ServerFile
    {
        public List<VersionChoice> VersionChoices = new List<VersionChoice>();
        public string MinClientVersion;
        public List<string> ServerFileSites = new List<string>();
        public string NewVersion;
        public string NoUpdateToLatestLinkText;
        public string NoUpdateToLatestLinkURL;

        /// <summary>The header, then the records, then 0xFF.</summary>
        public void Save(string filename)
        {
            // FileMode.Create replaces any existing file with this name.
            using (FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write))
            {
                // This header differs from the client file's "IUCDFV2", so a reader can tell the
                // two apart.
                WriteFiles.WriteHeader(fs, "IUSDFV2");

                WriteFiles.WriteDeprecatedString(fs, 0x01, NewVersion);
                WriteFiles.WriteDeprecatedString(fs, 0x02, MinClientVersion);
                WriteFiles.WriteStrings(fs, 0x03, ServerFileSites);
                WriteFiles.WriteDeprecatedString(fs, 0x04, NoUpdateToLatestLinkText);
                WriteFiles.WriteDeprecatedString(fs, 0x05, NoUpdateToLatestLinkURL);

                foreach (VersionChoice choice in VersionChoices)
                {
                    // Each version choice is enclosed between the 0x8B and 0x9B markers.
                    fs.WriteByte(0x8B);
                    WriteFiles.WriteDeprecatedString(fs, 0x0B, choice.Version);
                    WriteFiles.WriteDeprecatedString(fs, 0x0C, choice.Changes);
                    WriteFiles.WriteBool(fs, 0x0D, choice.RTFChanges);
                    WriteFiles.WriteStrings(fs, 0x0E, choice.FileSites);
                    WriteFiles.WriteLong(fs, 0x0F, choice.FileSize);

                    // Only one of the two is written: the signed hash (0x10) when it is present,
                    // otherwise the Adler-32 (0x11).
                    if (choice.SignedSHA1Hash != null)
                        WriteFiles.WriteByteArray(fs, 0x10, choice.SignedSHA1Hash);
                    else
                        WriteFiles.WriteLong(fs, 0x11, choice.Adler32);

                    WriteFiles.WriteInt(fs, 0x12, (int)choice.InstallingTo);

                    // Binary values are written as their file paths here, not as embedded bytes.
                    foreach (RegChange reg in choice.RegChanges)
                        reg.WriteToStream(fs, false);

                    fs.WriteByte(0x9B);
                }

                // 0xFF ends the file.
                fs.WriteByte(0xFF);
            }
        }
    }
}
