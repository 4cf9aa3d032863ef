/*
 * Models one file or folder of an update version and stores it as tagged records through
 * WriteFiles and ReadFiles. SaveToStream writes only the records whose values differ from the
 * defaults. LoadFromStream reads records until an end marker, so a field whose record is missing
 * comes back as false, null, zero or File. Compare orders folders before files, then by name.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace norleVo.Common
{
    /// <summary>
    /// Stored as its int value under tag 0x03: File is 0, Folder is 1, PredefinedFolder is 2.
    /// </summary>
    public enum FileFolderType { File, Folder, PredefinedFolder }

    /// <summary>The predefined folders, in the order of a revision's file slots.</summary>
    public enum SpecialDirectories { basedir, commdesktop, commstartmenu, commappdata, currappdata, commonfilesx86, commonfilesx64, sys32, sys32x64, root, temp }

    /// <summary>A shortcut installed by an update.</summary>
    public class ShortcutInfo
    {
        /// <summary>
        /// Written with WriteString, so null is saved as an empty string and reloads as empty.
        /// </summary>
        public string RelativeOuputPath;
    }

    /// <summary>A file or folder of a version, with how the update treats it.</summary>
    public class FileFolderInfo
    {
        public string Name;
        public string CompletePath;
        public FileFolderType Type;

        /// <summary>
        /// The four fields after this one are saved only when ExecuteFile is true.
        /// </summary>
        public bool ExecuteFile;
        public bool ExecuteBefore;
        public bool WaitForExecution;
        public string CommandLineSwitch;
        public ProcessWindowStyle StartStyle;
        public bool RegisterCOM;

        public ShortcutInfo ShortcutInfo;

        public bool IsExpanded;
        public bool IsSelected;

        public FileFolderInfo() { }

        public FileFolderInfo(string name, FileFolderType type)
        {
            Name = name;
            Type = type;
        }

        /// <summary>Folders before files, then by name ignoring case; 0 is the same entry.</summary>
        public static int Compare(FileFolderInfo a, FileFolderInfo b)
        {
            bool aFile = a.Type == FileFolderType.File, bFile = b.Type == FileFolderType.File;

            // Folder and PredefinedFolder both count as non-files. Example: folder "zeta" against
            // file "alpha" returns -1, so the folder comes first whatever the names.
            if (aFile != bFile)
                return aFile ? 1 : -1;

            // Only entries of the same kind reach this line, so "Readme" and "README" compare as
            // 0.
            return string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Writes the records only; the caller writes the markers around them.</summary>
        public void SaveToStream(Stream fs)
        {
            WriteFiles.WriteDeprecatedString(fs, 0x01, Name);
            WriteFiles.WriteDeprecatedString(fs, 0x02, CompletePath);
            WriteFiles.WriteInt(fs, 0x03, (int)Type);

            // A false flag writes no record, and LoadFromStream leaves the flag false when its
            // record is missing.
            if (ExecuteFile)
            {
                WriteFiles.WriteBool(fs, 0x04, true);
                WriteFiles.WriteBool(fs, 0x05, ExecuteBefore);
                WriteFiles.WriteBool(fs, 0x06, WaitForExecution);
                WriteFiles.WriteDeprecatedString(fs, 0x07, CommandLineSwitch);
                WriteFiles.WriteInt(fs, 0x08, (int)StartStyle);
            }

            if (RegisterCOM)
                WriteFiles.WriteBool(fs, 0x09, true);

            if (IsExpanded)
                WriteFiles.WriteBool(fs, 0x0A, true);

            if (IsSelected)
                WriteFiles.WriteBool(fs, 0x0B, true);

            // The 0x0C record is present only when a shortcut exists, and reading it back creates
            // the ShortcutInfo.
            if (ShortcutInfo != null)
                WriteFiles.WriteString(fs, 0x0C, ShortcutInfo.RelativeOuputPath);
        }

        /// <summary>Reads the records up to and including the 154 or 155 end byte.</summary>
        public static FileFolderInfo LoadFromStream(Stream fs)
        {
            FileFolderInfo info = new FileFolderInfo();

            // Stops at 154 (0x9A) or 155 (0x9B), both in the marker range, or once the position
            // reaches the stream length, so a stream with no end byte stops at its end.
            for (byte b = (byte)fs.ReadByte(); b != 154 && !ReadFiles.ReachedEndByte(fs, b, 155); b = (byte)fs.ReadByte())
            {
                switch (b)
                {
                    case 0x01: info.Name = ReadFiles.ReadDeprecatedString(fs); break;
                    case 0x02: info.CompletePath = ReadFiles.ReadDeprecatedString(fs); break;
                    case 0x03: info.Type = (FileFolderType)ReadFiles.ReadInt(fs); break;
                    case 0x04: info.ExecuteFile = ReadFiles.ReadBool(fs); break;
                    case 0x05: info.ExecuteBefore = ReadFiles.ReadBool(fs); break;
                    case 0x06: info.WaitForExecution = ReadFiles.ReadBool(fs); break;
                    case 0x07: info.CommandLineSwitch = ReadFiles.ReadDeprecatedString(fs); break;
                    case 0x08: info.StartStyle = (ProcessWindowStyle)ReadFiles.ReadInt(fs); break;
                    case 0x09: info.RegisterCOM = ReadFiles.ReadBool(fs); break;
                    case 0x0A: info.IsExpanded = ReadFiles.ReadBool(fs); break;
                    case 0x0B: info.IsSelected = ReadFiles.ReadBool(fs); break;
                    case 0x0C: info.ShortcutInfo = new ShortcutInfo { RelativeOuputPath = ReadFiles.ReadString(fs) }; break;
                    // An unknown tag is skipped by its length, or alone if it is a marker, so
                    // records this switch does not handle do not stop the read.
                    default: ReadFiles.SkipField(fs, b); break;
                }
            }

            // Name and CompletePath stay null when their records were left out because the saved
            // strings were empty.
            return info;
        }
    }
}
