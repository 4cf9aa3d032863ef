/*
 * Serializes the client settings into an in-memory stream of tagged records, headed by the fixed
 * text IUCDFV2 and closed by the byte 0xFF. It then writes a zip that holds that stream as
 * iuclient.iuc, plus each bundled file under its relative path. The caller sets the fields before
 * calling SaveClientFile, and the method keeps no state between calls.
 */
using System.Collections.Generic;
using System.IO;
using Ionic.Zip;
using norleVo.Common;

namespace norleVo
{
    /// <summary>
    /// The updater client's configuration (client.wyc): a zip of the settings records plus the
    /// bundled files (theme images, language files).
    /// </summary>
    public class ClientFile
    {
        public string CompanyName;
        public string ProductName;
        public string InstalledVersion;
        public string GUID;

        public ImageAlign HeaderImageAlign;
        public string HeaderTextColorName;
        public int HeaderTextIndent;
        public bool HideHeaderDivider;
        public string TopImageFilename;
        public string SideImageFilename;

        public Dictionary<string, LanguageCulture> Languages = new Dictionary<string, LanguageCulture>();
        public List<string> ServerFileSites = new List<string>();
        public List<string> ClientServerSites = new List<string>();

        public bool CloseOnSuccess;
        public string CustomNorleVoTitle;
        public string PublicSignKey;

        public void SaveClientFile(List<UpdateFile> files, string outputFilename)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                WriteFiles.WriteHeader(ms, "IUCDFV2");
                // A null or empty string produces no record at all, so a reader sees that field as
                // absent rather than empty.
                WriteFiles.WriteDeprecatedString(ms, 0x01, CompanyName);
                WriteFiles.WriteDeprecatedString(ms, 0x02, ProductName);
                WriteFiles.WriteDeprecatedString(ms, 0x03, InstalledVersion);
                WriteFiles.WriteDeprecatedString(ms, 0x04, GUID);
                WriteFiles.WriteInt(ms, 0x05, (int)HeaderImageAlign);
                WriteFiles.WriteDeprecatedString(ms, 0x06, HeaderTextColorName);
                WriteFiles.WriteInt(ms, 0x07, HeaderTextIndent);
                WriteFiles.WriteBool(ms, 0x08, HideHeaderDivider);
                WriteFiles.WriteDeprecatedString(ms, 0x09, TopImageFilename);
                WriteFiles.WriteDeprecatedString(ms, 0x0A, SideImageFilename);

                // Each language writes a 0x0B culture record and then its 0x0C filename record; an
                // empty dictionary writes neither.
                foreach (LanguageCulture lang in Languages.Values)
                {
                    WriteFiles.WriteDeprecatedString(ms, 0x0B, lang.Culture);
                    WriteFiles.WriteDeprecatedString(ms, 0x0C, lang.Filename);
                }

                // Writes one record per site, all with the same tag; an empty list writes nothing.
                WriteFiles.WriteStrings(ms, 0x0D, ServerFileSites);
                WriteFiles.WriteStrings(ms, 0x0E, ClientServerSites);

                WriteFiles.WriteBool(ms, 0x0F, CloseOnSuccess);
                WriteFiles.WriteDeprecatedString(ms, 0x10, CustomNorleVoTitle);
                WriteFiles.WriteDeprecatedString(ms, 0x11, PublicSignKey);
                ms.WriteByte(0xFF);

                // Deleted first so the zip is built from scratch and carries no entries from an
                // earlier file of that name.
                if (File.Exists(outputFilename))
                    File.Delete(outputFilename);

                using (ZipFile zip = new ZipFile(outputFilename))
                {
                    zip.AddEntry("iuclient.iuc", ms.ToArray());

                    // Each file is added at the archive root and its entry is then renamed to
                    // RelativePath, so the zip keeps the caller's layout rather than the disk
                    // path.
                    foreach (UpdateFile file in files)
                        zip.AddFile(file.Filename, "").FileName = file.RelativePath;

                    zip.Save();
                }
            }
        }
    }
}
