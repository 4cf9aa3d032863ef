using System;

namespace norleVo.Common
{
    /// <summary>The folders an update writes to, so the client knows which rights it needs.</summary>
    [Flags]
    public enum InstallingTo
    {
        BaseDir = 1,
        CommonDesktop = 2,
        CommonStartMenu = 4,
        CommonAppData = 8,
        CommonFilesx86 = 16,
        CommonFilesx64 = 32,
        SysDirx86 = 64,
        SysDirx64 = 128,
        WindowsRoot = 256,
        ServiceOrCOMReg = 512
    }

    /// <summary>How the client draws its header image.</summary>
    public enum ImageAlign { Left, Fill }

    /// <summary>A running Adler-32 checksum.</summary>
    public class Adler32
    {
        long m_Value = 1;

        public long Value
        {
            get { return m_Value; }
        }

        public void Update(byte[] buffer, int offset, int count)
        {
            m_Value = Ionic.Zlib.Adler.Adler32((uint)m_Value, buffer, offset, count);
        }
    }
}
