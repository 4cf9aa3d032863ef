// Stand-in for the outside FTP library EnterpriseDT.Net.Ftp: the connect mode the settings keep,
// and the client the editor would browse an FTP site with. Nothing in the editor connects it
// (uploads go through FileUploader), so it is never connected.
namespace EnterpriseDT.Net.Ftp
{
    public enum FTPConnectMode { ACTIVE, PASV }

    public class FTPClient
    {
        /// <summary>True only while connected to a server.</summary>
        public bool Connected { get; private set; }

        /// <summary>Drops the connection at once, without a QUIT exchange.</summary>
        public void QuitImmediately()
        {
            Connected = false;
        }
    }
}
