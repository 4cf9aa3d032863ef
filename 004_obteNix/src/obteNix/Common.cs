/*
 * Holds two plain data records: a client theme of logo images and header styling, and a language
 * entry shown in a list view. Merge overlays an incoming theme onto this one. The name and
 * override name are always replaced, the side image only when a new one is given, and the top
 * image and header settings only together.
 */
using System;
using System.Windows.Forms;
using obteNix.Properties;

namespace obteNix
{
    /// <summary>class to keep client theme info (i.e. the logo + header details)
    /// </summary>
    public class ClientTheme
    {
        public string Name;

        public string SideFilename;

        public string TopFilename;

        public norleVo.Common.ImageAlign Align;

        public int TextIndent;

        public string TextColor;

        public bool HideHeaderDivider; 

        /// <summary>Where the theme defined in client config file or elsewhere
        /// </summary>
        public bool UserTheme = false;

        public string OverridesName;

        public void Merge(ClientTheme newTempl)
        {
            Name = newTempl.Name;

            // Copied even when null or empty, so an incoming theme without an override name clears
            // the current one.
            OverridesName = newTempl.OverridesName;

            if (!String.IsNullOrEmpty(newTempl.SideFilename))
                SideFilename = newTempl.SideFilename;

            if (!String.IsNullOrEmpty(newTempl.TopFilename))
            {
                TopFilename = newTempl.TopFilename;
                Align = newTempl.Align;
                TextIndent = newTempl.TextIndent;
                TextColor = newTempl.TextColor;
                HideHeaderDivider = newTempl.HideHeaderDivider;
            }
        }
    }
    public class LanguageInfo
    {
        public string EnglishName;

        public string NativeName;

        public string Culture;

        public ListViewItem ListViewItem;

        public string FileLocation;

        public bool IsCustom;

        public LanguageInfo()
        {
        }

        /// <summary>
        /// Sets only FileLocation; the other fields stay null, and IsCustom stays false, until
        /// assigned.
        /// </summary>
        public LanguageInfo(string loc)
        {
            this.FileLocation = loc;
        }
    }
}
