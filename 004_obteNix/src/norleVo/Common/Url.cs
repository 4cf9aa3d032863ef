using System;

namespace norleVo.Common
{
    /// <summary>
    /// A URL of the form scheme://user:password@host:port/path. The parts are kept decoded;
    /// ToString escapes the user name and password again.
    /// </summary>
    public class Url
    {
        public string Scheme = "ftp";
        public string Host;
        public int Port = 21;
        public string Username;
        public string Password;
        public string Path;

        public Url(string url)
        {
            int pos = url.IndexOf("://", StringComparison.Ordinal);
            if (pos != -1)
            {
                Scheme = url.Substring(0, pos);
                url = url.Substring(pos + 3);
            }

            // the path starts at the first '/' (the user info is escaped)
            int slash = url.IndexOf('/');
            string authority = slash == -1 ? url : url.Substring(0, slash);
            Path = slash == -1 ? string.Empty : Uri.UnescapeDataString(url.Substring(slash));
            int at = authority.LastIndexOf('@');

            if (at != -1)
            {
                string userInfo = authority.Substring(0, at);
                authority = authority.Substring(at + 1);

                int colon = userInfo.IndexOf(':');
                Username = Uri.UnescapeDataString(colon == -1 ? userInfo : userInfo.Substring(0, colon));
                Password = colon == -1 ? null : Uri.UnescapeDataString(userInfo.Substring(colon + 1));
            }

            int portPos = authority.LastIndexOf(':');
            if (portPos != -1 && int.TryParse(authority.Substring(portPos + 1), out int port))
            {
                Port = port;
                authority = authority.Substring(0, portPos);
            }

            Host = authority;
        }

        public string DecodedUsername
        {
            get { return Username; }
        }

        public string DecodedPassword
        {
            get { return Password; }
        }

        public string DecodedPath
        {
            get { return Path; }
        }

        public override string ToString()
        {
            return Build(Uri.EscapeDataString);
        }

        /// <summary>The URL as a person reads it, nothing escaped.</summary>
        public string ToDecodedString()
        {
            return Build(s => s);
        }

        string Build(Func<string, string> escape)
        {
            string userInfo = string.Empty;

            if (!string.IsNullOrEmpty(Username))
                userInfo = escape(Username) + (string.IsNullOrEmpty(Password) ? string.Empty : ":" + escape(Password)) + "@";

            return Scheme + "://" + userInfo + Host + (Port != 21 ? ":" + Port : string.Empty)
                   + "/" + (Path ?? string.Empty).TrimStart('/');
        }
    }
}
