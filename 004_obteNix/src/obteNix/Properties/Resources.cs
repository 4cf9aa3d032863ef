using System.Drawing;
using System.Resources;

namespace obteNix.Properties
{
    /// <summary>The images of Properties/Resources.resx.</summary>
    internal static class Resources
    {
        static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("obteNix.Properties.Resources", typeof(Resources).Assembly)); }
        }

        internal static Bitmap cross
        {
            get { return (Bitmap)ResourceManager.GetObject("cross"); }
        }

        internal static Bitmap process_working
        {
            get { return (Bitmap)ResourceManager.GetObject("process_working"); }
        }

        internal static Bitmap registry
        {
            get { return (Bitmap)ResourceManager.GetObject("registry"); }
        }

        internal static Bitmap rename
        {
            get { return (Bitmap)ResourceManager.GetObject("rename"); }
        }
    }
}
