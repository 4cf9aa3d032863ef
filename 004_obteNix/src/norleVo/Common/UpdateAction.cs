using System;
using System.IO;
using System.Text;

namespace norleVo.Common
{
    public enum UpdateActionType { StopService, StartService }

    /// <summary>A service stopped before or started after an update.</summary>
    public class UpdateAction
    {
        public UpdateActionType UpdateActionType;
        public string ServiceName;

        public UpdateAction(UpdateActionType type, string serviceName)
        {
            UpdateActionType = type;
            ServiceName = serviceName;
        }

        public override string ToString()
        {
            return (UpdateActionType == UpdateActionType.StopService ? "Stop service: " : "Start service: ") + ServiceName;
        }

        public UpdateAction Clone()
        {
            return new UpdateAction(UpdateActionType, ServiceName);
        }

        /// <summary>0 when both have the same type and service name.</summary>
        public static int Compare(UpdateAction a, UpdateAction b)
        {
            int cmp = a.UpdateActionType.CompareTo(b.UpdateActionType);
            return cmp != 0 ? cmp : string.Compare(a.ServiceName, b.ServiceName, StringComparison.Ordinal);
        }

        /// <summary>One 0x3D record: the Int32 type, then the UTF-8 service name.</summary>
        public void SaveToStream(Stream fs)
        {
            byte[] name = Encoding.UTF8.GetBytes(ServiceName ?? string.Empty);
            byte[] payload = new byte[4 + name.Length];

            BitConverter.GetBytes((int)UpdateActionType).CopyTo(payload, 0);
            name.CopyTo(payload, 4);

            WriteFiles.WriteByteArray(fs, 0x3D, payload);
        }

        /// <summary>Reads the record whose 0x3D tag has already been read.</summary>
        public static UpdateAction LoadFromStream(Stream fs)
        {
            byte[] payload = ReadFiles.ReadByteArray(fs);

            return new UpdateAction((UpdateActionType)BitConverter.ToInt32(payload, 0),
                                    Encoding.UTF8.GetString(payload, 4, payload.Length - 4));
        }
    }
}
