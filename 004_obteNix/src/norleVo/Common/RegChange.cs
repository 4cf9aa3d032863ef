using System;
using System.IO;
using Microsoft.Win32;

namespace norleVo.Common
{
    // The order is relied on: the registry editor casts its combo index straight to this enum,
    // and the default key index 3 is HKEY_LOCAL_MACHINE.
    public enum RegBasekeys { HKEY_CLASSES_ROOT, HKEY_CURRENT_CONFIG, HKEY_CURRENT_USER, HKEY_LOCAL_MACHINE, HKEY_USERS }

    // The order is that of the registry editor's action combo.
    public enum RegOperations { CreateValue, CreateKey, RemoveValue, RemoveKey }

    /// <summary>
    /// One change to the registry: a key or value created or removed.
    /// </summary>
    public class RegChange : ICloneable
    {
        public RegOperations RegOperation;
        public RegBasekeys RegBasekey;
        public string SubKey;
        public string ValueName;
        public bool Is32BitKey;

        /// <summary>
        /// An int for DWord, a long for QWord, a string for the other kinds (the path of the file
        /// that holds the data of a Binary value).
        /// </summary>
        public object ValueData = string.Empty;
        public RegistryValueKind RegValueKind = RegistryValueKind.String;

        public RegChange() { }

        public RegChange(RegOperations regOp, RegBasekeys regBase, string subKey, bool is32BitKey, string valueName, object valueData, RegistryValueKind valueKind)
        {
            RegOperation = regOp;
            RegBasekey = regBase;
            SubKey = subKey;
            Is32BitKey = is32BitKey;
            ValueName = valueName;
            ValueData = valueData ?? string.Empty;
            RegValueKind = valueKind;
        }

        public object Clone()
        {
            // every field is a value type or an immutable string
            return MemberwiseClone();
        }

        /// <summary>
        /// Writes the 0x8E marker, the fields and the 0x9E end marker. With embedBinary the bytes
        /// of a Binary value's file are stored instead of its path.
        /// </summary>
        public void WriteToStream(Stream fs, bool embedBinary)
        {
            fs.WriteByte(0x8E);

            WriteFiles.WriteInt(fs, 0x01, (int)RegOperation);
            WriteFiles.WriteInt(fs, 0x02, (int)RegBasekey);
            WriteFiles.WriteInt(fs, 0x03, (int)RegValueKind);
            WriteFiles.WriteDeprecatedString(fs, 0x04, SubKey);
            WriteFiles.WriteDeprecatedString(fs, 0x05, ValueName);

            if (Is32BitKey)
                WriteFiles.WriteBool(fs, 0x06, true);

            switch (RegValueKind)
            {
                case RegistryValueKind.DWord:
                    WriteFiles.WriteInt(fs, 0x07, Convert.ToInt32(ValueData));
                    break;
                case RegistryValueKind.QWord:
                    WriteFiles.WriteLong(fs, 0x08, Convert.ToInt64(ValueData));
                    break;
                case RegistryValueKind.Binary:
                    if (embedBinary)
                        WriteFiles.WriteByteArray(fs, 0x0A, File.ReadAllBytes((string)ValueData));
                    else
                        WriteFiles.WriteDeprecatedString(fs, 0x09, (string)ValueData);
                    break;
                default:
                    WriteFiles.WriteDeprecatedString(fs, 0x09, (string)ValueData);
                    break;
            }

            fs.WriteByte(0x9E);
        }

        /// <summary>Reads what WriteToStream wrote after its 0x8E marker.</summary>
        public static RegChange ReadFromStream(Stream fs)
        {
            RegChange reg = new RegChange();

            for (byte b = (byte)fs.ReadByte(); !ReadFiles.ReachedEndByte(fs, b, 0x9E); b = (byte)fs.ReadByte())
            {
                switch (b)
                {
                    case 0x01: reg.RegOperation = (RegOperations)ReadFiles.ReadInt(fs); break;
                    case 0x02: reg.RegBasekey = (RegBasekeys)ReadFiles.ReadInt(fs); break;
                    case 0x03: reg.RegValueKind = (RegistryValueKind)ReadFiles.ReadInt(fs); break;
                    case 0x04: reg.SubKey = ReadFiles.ReadDeprecatedString(fs); break;
                    case 0x05: reg.ValueName = ReadFiles.ReadDeprecatedString(fs); break;
                    case 0x06: reg.Is32BitKey = ReadFiles.ReadBool(fs); break;
                    case 0x07: reg.ValueData = ReadFiles.ReadInt(fs); break;
                    case 0x08: reg.ValueData = ReadFiles.ReadLong(fs); break;
                    case 0x09: reg.ValueData = ReadFiles.ReadDeprecatedString(fs); break;
                    case 0x0A: reg.ValueData = ReadFiles.ReadByteArray(fs); break;
                    default: ReadFiles.SkipField(fs, b); break;
                }
            }

            return reg;
        }
    }
}
