using System;

namespace Tester.Shared
{
    /// <summary>
    /// Raised when this copy is not activated; the App constructor then shows the activation screen.
    /// </summary>
    public class LicenceException : Exception
    {
        public LicenceException()
        {
        }

        public LicenceException(string message)
            : base(message)
        {
        }

        public LicenceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
