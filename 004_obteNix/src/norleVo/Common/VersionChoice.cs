namespace norleVo.Common
{
    /// <summary>
    /// One entry of the server file describing a single downloadable update.
    /// </summary>
    public class VersionChoice
    {
        /// <summary>
        /// The version to update to
        /// </summary>
        public string Version;
        /// <summary>
        /// The changelist of the update
        /// </summary>
        public string Changes;
        /// <summary>
        /// Is the changelist in RTF format
        /// </summary>
        public bool RTFChanges;
        /// <summary>
        /// A List of file sites (ftp, http, and local paths) that the entire update file can be downloaded from
        /// </summary>
        public System.Collections.Generic.List<string> FileSites = new System.Collections.Generic.List<string>();
        /// <summary>
        /// The update file's size, in bytes
        /// </summary>
        public long FileSize;
        /// <summary>
        /// The update file's Adler32 checksum
        /// </summary>
        public long Adler32;

        /// <summary>
        /// RSA PKCS#1 signature over the SHA1 hash of the update file. The builder fills either
        /// this or Adler32, never both, depending on whether a signing key was set.
        /// </summary>
        public byte[] SignedSHA1Hash;
        /// <summary>
        /// A sample of the registry changes this update makes
        /// </summary>
        public System.Collections.Generic.List<RegChange> RegChanges = new System.Collections.Generic.List<RegChange>();
        /// <summary>
        /// Describes what directories this update will update
        /// </summary>
        public InstallingTo InstallingTo;
    }
}
