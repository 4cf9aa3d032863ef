using System.Collections.Generic;
using System.IO;

namespace norleVo.Common
{
    /// <summary>
    /// What one update package does; saved into the package as "updtdetails.udt".
    /// </summary>
    public class UpdateDetails
    {
        public List<RegChange> RegistryModifications = new List<RegChange>();
        public List<string> ServicesToStop = new List<string>();
        public List<string> ServicesToStart = new List<string>();
        public List<UpdateFile> UpdateFiles = new List<UpdateFile>();
        public List<string> FoldersToDelete = new List<string>();
        public List<ShortcutInfo> ShortcutInfos = new List<ShortcutInfo>();
        public List<string> PreviousDesktopShortcuts = new List<string>();
        public List<string> PreviousSMenuShortcuts = new List<string>();

        /// <summary>The header, then the records, then 0xFF.</summary>
        public byte[] Save()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                WriteFiles.WriteHeader(ms, "IUUDFV2");

                foreach (RegChange reg in RegistryModifications)
                    reg.WriteToStream(ms, true);

                WriteFiles.WriteStrings(ms, 0x20, ServicesToStop);
                WriteFiles.WriteStrings(ms, 0x21, ServicesToStart);
                WriteFiles.WriteStrings(ms, 0x22, FoldersToDelete);
                WriteFiles.WriteStrings(ms, 0x23, PreviousDesktopShortcuts);
                WriteFiles.WriteStrings(ms, 0x24, PreviousSMenuShortcuts);

                foreach (ShortcutInfo shortcut in ShortcutInfos)
                    WriteFiles.WriteString(ms, 0x25, shortcut.RelativeOuputPath);

                foreach (UpdateFile file in UpdateFiles)
                {
                    ms.WriteByte(0x8B);
                    WriteFiles.WriteDeprecatedString(ms, 0x40, file.RelativePath);
                    WriteFiles.WriteDeprecatedString(ms, 0x41, file.DeltaPatchRelativePath);
                    WriteFiles.WriteBool(ms, 0x42, file.DeleteFile);
                    WriteFiles.WriteBool(ms, 0x43, file.Execute);
                    WriteFiles.WriteBool(ms, 0x44, file.ExBeforeUpdate);
                    WriteFiles.WriteBool(ms, 0x45, file.WaitForExecution);
                    WriteFiles.WriteDeprecatedString(ms, 0x46, file.CommandLineArgs);
                    WriteFiles.WriteInt(ms, 0x47, (int)file.ProcessWindowStyle);
                    WriteFiles.WriteInt(ms, 0x48, (int)file.RegisterCOMDll);
                    WriteFiles.WriteLong(ms, 0x49, file.NewFileAdler32);

                    if (file.IsNETAssembly)
                    {
                        WriteFiles.WriteInt(ms, 0x4A, (int)file.CPUVersion);
                        WriteFiles.WriteInt(ms, 0x4B, (int)file.FrameworkVersion);
                    }

                    ms.WriteByte(0x9B);
                }

                ms.WriteByte(0xFF);
                return ms.ToArray();
            }
        }
    }
}
