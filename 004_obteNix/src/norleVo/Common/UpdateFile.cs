using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace norleVo.Common
{
    /// <summary>How a COM file is (un)registered by an update.</summary>
    [Flags]
    public enum COMRegistration
    {
        NoRegistration = 0,
        Register = 2,
        UnRegister = 4,
        PreviouslyRegistered = 8
    }

    public enum CPUVersion { AnyCPU, x86, x64 }

    public enum FrameworkVersion { Net2_0, Net4_0 }

    /// <summary>A file an update installs, patches, runs or deletes.</summary>
    public class UpdateFile
    {
        public string Filename;
        public string RelativePath;

        public bool Execute;
        public bool ExBeforeUpdate;
        public bool WaitForExecution;
        public string CommandLineArgs;
        public ProcessWindowStyle ProcessWindowStyle;
        public COMRegistration RegisterCOMDll;

        public string DeltaPatchRelativePath;
        public bool DeleteFile;
        public long NewFileAdler32;

        public bool IsNETAssembly;
        public CPUVersion CPUVersion;
        public FrameworkVersion FrameworkVersion;

        public UpdateFile() { }

        /// <summary>A bundled file stored under the given name plus the source's extension.</summary>
        public UpdateFile(string filename, string relativePath)
        {
            Filename = filename;
            RelativePath = relativePath + Path.GetExtension(filename);
        }
    }

    /// <summary>The platform and framework of a .NET assembly.</summary>
    public class AssemblyDetails
    {
        public CPUVersion CPUVersion;
        public FrameworkVersion FrameworkVersion;

        /// <summary>Null when the file is not a .NET assembly.</summary>
        public static AssemblyDetails FromFile(string filename)
        {
            try
            {
                AssemblyName name = AssemblyName.GetAssemblyName(filename);
                string runtime = Assembly.ReflectionOnlyLoadFrom(filename).ImageRuntimeVersion;

                return new AssemblyDetails
                {
                    CPUVersion = name.ProcessorArchitecture == ProcessorArchitecture.X86 ? CPUVersion.x86
                               : name.ProcessorArchitecture == ProcessorArchitecture.Amd64 ? CPUVersion.x64
                               : CPUVersion.AnyCPU,
                    FrameworkVersion = runtime.StartsWith("v4") ? FrameworkVersion.Net4_0 : FrameworkVersion.Net2_0
                };
            }
            catch (BadImageFormatException)
            {
                return null;
            }
        }
    }
}
