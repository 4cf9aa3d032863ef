using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows.Forms;
using EnterpriseDT.Net.Ftp;
using norleVo.Common;

namespace obteNix
{
    /// <summary>
    /// Puts the built files on every FTP upload site, on a worker thread. Progress goes back to
    /// Sender through SenderDelegate as (int percent, bool done, string status, List&lt;ErrorItem&gt;).
    /// </summary>
    public class FileUploader
    {
        private volatile bool canceled;
        private List<string> files = new List<string>();
        private List<string> sites = new List<string>();

        public FTPConnectMode FTPConnectMode = FTPConnectMode.PASV;
        public bool AllowFTPConnectionFallback = true;
        public ContainerControl Sender;
        public Delegate SenderDelegate;

        public void SetUploadFiles(List<string> filesToUpload, List<string> siteUrls)
        {
            files = filesToUpload;
            sites = siteUrls;
        }

        public void Cancel()
        {
            canceled = true;
        }

        public bool IsCancelled()
        {
            return canceled;
        }

        /// <summary>
        /// Each site gets every file; a failure is listed and the next site follows. A failed
        /// connection is tried once more in the other mode when fallback is allowed.
        /// </summary>
        public void RunUploadFiles()
        {
            canceled = false;
            List<ErrorItem> errors = new List<ErrorItem>();
            int total = Math.Max(1, files.Count * sites.Count), sent = 0;

            foreach (string site in sites)
            {
                Url url = new Url(site);
                bool passive = FTPConnectMode == FTPConnectMode.PASV;
                bool fallbackLeft = AllowFTPConnectionFallback;

                for (int i = 0; i < files.Count && !canceled; i++)
                {
                    string name = Path.GetFileName(files[i]);
                    Sender.BeginInvoke(SenderDelegate, sent * 100 / total, false, "Uploading " + name, null);

                    try
                    {
                        UploadFile(url, files[i], passive);
                        sent++;
                    }
                    catch (WebException ex) when (fallbackLeft && ex.Status != WebExceptionStatus.ProtocolError)
                    {
                        // try the same file again in the other mode, which the rest of the site keeps
                        passive = !passive;
                        fallbackLeft = false;
                        i--;
                    }
                    catch (Exception ex)
                    {
                        errors.Add(new ErrorItem("Failed to upload \"" + name + "\" to " + url.Host + ": " + ex.Message,
                                                 ErrorItem.IconTypes.ErrorIcon, ErrorItem.ControlTypes.UploadTab, null));
                        break;
                    }
                }

                if (canceled)
                    break;
            }

            Sender.BeginInvoke(SenderDelegate, 100, true, "", errors);
        }

        static void UploadFile(Url url, string file, bool passive)
        {
            string dir = (url.DecodedPath ?? string.Empty).Trim('/');
            string path = (dir.Length > 0 ? dir + "/" : string.Empty) + Path.GetFileName(file);

            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri("ftp://" + url.Host + ":" + url.Port + "/" + Uri.EscapeUriString(path)));
            request.Method = WebRequestMethods.Ftp.UploadFile;
            request.Credentials = new NetworkCredential(url.DecodedUsername ?? "anonymous", url.DecodedPassword ?? string.Empty);
            request.UsePassive = passive;
            request.UseBinary = true;
            request.KeepAlive = false;
            request.Proxy = null;

            using (Stream input = File.OpenRead(file))
            using (Stream output = request.GetRequestStream())
                input.CopyTo(output);

            using (request.GetResponse()) { }
        }
    }
}
