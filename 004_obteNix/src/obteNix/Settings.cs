/*
 * Holds the program's user preferences, image themes and interface languages, and moves them
 * between memory and files under the ApplicationData folder. LoadSettings reads settings.bin
 * through LoadSettingsFile, which fills the fields tag by tag and then applies the proxy choice to
 * WebRequest.DefaultWebProxy. SaveSettings writes the same tags back and rewrites the per-user
 * ImageTemplates.xml only when a theme was added, edited or removed. LoadImageTemplates combines
 * the built-in and per-user template files into m_Themes. The language lists and the Cultures
 * table are static, so every Settings instance shares them, and LoadLanguages fills them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Net;
using norleVo.Common;
using System.Drawing;
using EnterpriseDT.Net.Ftp;
using wyDay.Controls;

namespace obteNix
{
    public class Settings
    {
        /// <summary>
        /// Created by LoadLanguages with no file location; it is always the first entry of
        /// BuiltInLanguages.
        /// </summary>
        public static LanguageInfo EnglishLanguage;

        #region Member Variables

        /// <summary>
        /// Default size, kept when settings.bin has no tag 3 or 4.
        /// </summary>
        Size m_WindowSize = new Size(705, 560);
        Point m_WindowPosition;
        /// <summary>
        /// Tells SaveSettings whether to write position tags 1 and 2, so an unset position is not
        /// saved as (0,0). The WindowPosition setter and tag 1 on load both set it.
        /// </summary>
        public bool WindowPositionSet;
        FormWindowState m_WindowState;

        /// <summary>
        /// Kept in file order; SaveSettings writes each entry as tags 65, 66 and 67, and
        /// LoadSettingsFile rebuilds the list in the same order.
        /// </summary>
        public List<ProjectHistory> History = new List<ProjectHistory>();

        /// <summary>
        /// Stays Size.Empty until tags 18 and 19 are read.
        /// </summary>
        Size m_ErrorWindowSize = Size.Empty;

        /// <summary>
        /// After LoadImageTemplates, built-in themes come first and the user themes that override
        /// nothing follow.
        /// </summary>
        List<ClientTheme> m_Themes = new List<ClientTheme>();

        /// <summary>
        /// Set by AddTheme, EditTheme and RemoveTheme; SaveSettings rewrites the user template file
        /// only when it is true.
        /// </summary>
        bool templatesChanged;

        bool m_DesignerToolboxCollapsed;

        ProxyType m_ProxyType;
        string m_ProxyAddress;
        /// <summary>
        /// Default port, kept when settings.bin has no tag 9.
        /// </summary>
        int m_ProxyPort = 80;
        bool m_ProxyBypassForLocal;

        UpdateType m_DesignerUpdate;

        /// <summary>
        /// Stored in settings.bin as one bool (tag 36) that is true only for ACTIVE, so any other
        /// mode reloads as PASV.
        /// </summary>
        public FTPConnectMode FTPConnectMode = FTPConnectMode.PASV;
        public bool AllowFTPConnectionFallback = true;

        /// <summary>
        /// Its values are stored in settings.bin as tags 32 to 35 and byte 128, and the bytes are
        /// passed through as they are.
        /// </summary>
        public readonly Trial Trial = new Trial();

        //languages
        public static List<LanguageInfo> BuiltInLanguages = new List<LanguageInfo>();
        public static List<LanguageInfo> CustomLanguages = new List<LanguageInfo>();
        /// <summary>
        /// Maps a lowercased culture string to the list of languages that use it, such as "en-us"
        /// for English. One culture can hold a built-in and a custom language; DeselectConflicts
        /// keeps at most one of them checked.
        /// </summary>
        static readonly Hashtable Cultures = new Hashtable();

        #endregion


        #region Properties

        public List<ClientTheme> ImageThemes
        {
            get { return m_Themes; }
            set { m_Themes = value; }
        }

        public Size WindowSize
        {
            get { return m_WindowSize; }
            set { m_WindowSize = value; }
        }

        /// <summary>
        /// The setter also raises WindowPositionSet, so that position gets saved.
        /// </summary>
        public Point WindowPosition
        {
            get { return m_WindowPosition; }
            set { m_WindowPosition = value; WindowPositionSet = true;}
        }

        public FormWindowState WindowState
        {
            get{ return m_WindowState;}
            set {m_WindowState = value;}
        }

        public bool DesignerToolboxCollapsed
        {
            get { return m_DesignerToolboxCollapsed; }
            set { m_DesignerToolboxCollapsed = value; }
        }

        #endregion


        #region Templates

        /// <summary>
        /// Indexes straight into m_Themes, so an index outside 0..Count-1 throws
        /// ArgumentOutOfRangeException from the List.
        /// </summary>
        public ClientTheme this[int indexnumber]
        {
            get
            {
                return m_Themes[indexnumber];
            }
            set
            {
                m_Themes[indexnumber] = value;
            }
        }

        //returns false if a template with the same name already exists (or there is no name)
        public bool AddTheme(ClientTheme imgTemp)
        {
            //make sure there is a name
            if (imgTemp.Name != null)
                imgTemp.Name = imgTemp.Name.Trim();
            else
                return false;

            // Name has already been trimmed, so a name of only spaces is empty here and is
            // rejected.
            if (imgTemp.Name == "")
                return false;

            // This flag and the trimming change the caller's object even if the duplicate check
            // below then returns false.
            imgTemp.UserTheme = true;

            if (imgTemp.OverridesName != null)
                imgTemp.OverridesName = imgTemp.OverridesName.Trim();

            //make sure there are no other templates by the same name
            foreach (ClientTheme imgTemp2 in m_Themes)
                //see if this template already exists
                if (string.Compare(imgTemp.Name, imgTemp2.Name, true) == 0)
                    return false;

            // Reached only when no existing name matches while ignoring case. For example, adding
            // "dark" when "Dark" exists returns false before this point.
            m_Themes.Add(imgTemp);
            templatesChanged = true;

            return true;
        }

        public void EditTheme(ClientTheme changedTempl, int index)
        {
            // Only these seven fields count as a change. If none of them differ, the stored theme
            // is not replaced and templatesChanged stays as it was.
            if (changedTempl.Name != m_Themes[index].Name ||
                changedTempl.TopFilename != m_Themes[index].TopFilename ||
                changedTempl.TextIndent != m_Themes[index].TextIndent ||
                changedTempl.Align != m_Themes[index].Align ||
                changedTempl.TextColor != m_Themes[index].TextColor ||
                changedTempl.SideFilename != m_Themes[index].SideFilename ||
                changedTempl.HideHeaderDivider != m_Themes[index].HideHeaderDivider)
            {
                // Example: editing built-in "Blue" into "Navy" sets OverridesName to "Blue". A
                // second edit keeps "Blue", so after a reload the saved theme still merges into
                // the built-in one.
                templatesChanged = true;

                //keep user templates user templates
                if (!m_Themes[index].UserTheme)
                {
                    //overrides becomes the built-in name if this is the first time being edited
                    if (string.IsNullOrEmpty(m_Themes[index].OverridesName))
                        changedTempl.OverridesName = m_Themes[index].Name;
                    else
                        changedTempl.OverridesName = m_Themes[index].OverridesName;
                }
                else
                    changedTempl.UserTheme = true;

                // The whole object is replaced, so the caller's instance becomes the stored theme.
                m_Themes[index] = changedTempl;
            }
        }

        public void RemoveTheme(int index)
        {
            // An out-of-range index is ignored silently and nothing is marked as changed.
            if (index < 0 || index >= m_Themes.Count)
                return;
            
            m_Themes.RemoveAt(index);
            templatesChanged = true;
        }

        public int FindTheme(string ThemeName)
        {
            // Returns 0 for a null or empty name and also when nothing matches (below), so a
            // result of 0 can't tell index 0 apart from "not found".
            if (string.IsNullOrEmpty(ThemeName))
                return 0;

            ThemeName = ThemeName.Trim();

            for (int i = 0; i < m_Themes.Count; i++)
                if (string.Compare(m_Themes[i].Name.Trim(), ThemeName, true) == 0)
                    return i;

            // Callers that must know whether a match exists check for it first, as
            // LoadImageTemplates does with Exists.
            return 0;
        }

        public string GetThemeName(int index)
        {
            // Throws for an out-of-range index, as the indexer does.
            return m_Themes[index].Name;
        }

        #endregion


        #region Proxy Properties

        public ProxyType ProxyType
        {
            get { return m_ProxyType; }
            set { m_ProxyType = value; }
        }

        public string ProxyAddress
        {
            get { return m_ProxyAddress; }
            set { m_ProxyAddress = value; }
        }

        public int ProxyPort
        {
            get { return m_ProxyPort; }
            set { m_ProxyPort = value; }
        }

        public bool ProxyBypassForLocal
        {
            get { return m_ProxyBypassForLocal; }
            set { m_ProxyBypassForLocal = value; }
        }
        #endregion


        public UpdateType DesignerUpdate
        {
            get { return m_DesignerUpdate; }
            set { m_DesignerUpdate = value; }
        }


        public Size ErrorWindowSize
        {
            get { return m_ErrorWindowSize; }
            set { m_ErrorWindowSize = value; }
        }

        #region Languages

        /// <summary>
        /// Custom languages are searched first, so a custom language wins over a built-in one with
        /// the same English name. The match uses ordinal string equality and is case-sensitive.
        /// </summary>
        public static LanguageInfo FindLanguage(string EnglishName)
        {
            foreach (LanguageInfo langInfo in CustomLanguages)
                if (langInfo.EnglishName == EnglishName)
                    return langInfo;

            foreach (LanguageInfo langInfo in BuiltInLanguages)
                if (langInfo.EnglishName == EnglishName)
                    return langInfo;

            return null;
        }

        public static LanguageInfo FindLanguageCulture(string culture, bool isCustom)
        {
            // The key is lowercased, as in every other Cultures lookup, so "EN-US" finds "en-us".
            // A null culture throws at ToLower.
            List<LanguageInfo> langs = (List<LanguageInfo>)Cultures[culture.ToLower()];
            if (langs != null)
            {
                foreach (LanguageInfo langInfo in langs)
                {
                    if (langInfo.IsCustom == isCustom)
                        return langInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// A complete ReadLanguageInfo result is added to CustomLanguages and marked custom. Its
        /// culture is added to the per-culture list, not replacing one already there.
        /// </summary>
        public LanguageInfo AddLanguage(string xmlLocation, bool throwException)
        {
            // Null means the file lacked an English name, native name or culture, or could not be
            // read that far; the exception text lists those requirements.
            LanguageInfo info = ReadLanguageInfo(xmlLocation);
            if (info == null)
            {
                if (throwException)
                    throw new Exception("Language needs a name, the English name, and the culture");
                
                return null;
            }

            //add the culture to the hash table
            if (!string.IsNullOrEmpty(info.Culture))
            {
                // An empty culture string passes ReadLanguageInfo's null check but skips this
                // block, so such a language is never placed in the Cultures table.
                List<LanguageInfo> langs = (List<LanguageInfo>)Cultures[info.Culture.ToLower()];
                if (langs != null)
                {
                    langs.Add(info);
                }
                else
                {
                    langs = new List<LanguageInfo> { info };
                    Cultures.Add(info.Culture.ToLower(), langs);
                }
            }

            // Languages added here always count as custom, including those LoadLanguages reads
            // from the AppData Languages folder.
            info.IsCustom = true;
            CustomLanguages.Add(info);
            return info;
        }

        public static void DeleteLanguage(LanguageInfo langInfo)
        {
            //remove the language culture from the hashtable
            if (!string.IsNullOrEmpty(langInfo.Culture))
            {
                List<LanguageInfo> langs = (List<LanguageInfo>)Cultures[langInfo.Culture.ToLower()];
                if (langs != null)
                {
                    langs.Remove(langInfo);
                    // An emptied list is removed so that later lookups for the culture get null
                    // rather than an empty list.
                    if (langs.Count == 0)
                        Cultures.Remove(langInfo.Culture.ToLower());
                }
            }
            
            //delete the language from disk
            try
            {
                // Any failure to delete the file is ignored, and the language is still removed
                // from the lists.
                File.Delete(langInfo.FileLocation);
            }
            catch
            {}

            // Only CustomLanguages is updated, so passing a built-in language removes it from
            // Cultures but leaves it in BuiltInLanguages.
            CustomLanguages.Remove(langInfo);
        }

        public static void DeselectConflicts(LanguageInfo langInfo)
        {
            // A language without a culture conflicts with none.
            if (string.IsNullOrEmpty(langInfo.Culture)) 
                return;

            List<LanguageInfo> langs = (List<LanguageInfo>)Cultures[langInfo.Culture.ToLower()];
            if (langs != null)
            {
                // Every other language under the same culture is unchecked, built-in or custom, so
                // each of them needs a non-null ListViewItem.
                foreach (LanguageInfo langInfo2 in langs)
                {
                    //if there are 2 langInfos with the same culture, one checked and one not checked
                    //  deselect the unchecked one if the user checks the other
                    if (langInfo2 != langInfo)
                        langInfo2.ListViewItem.Checked = false;
                }
            }
        }

        public static void ChangeCulture(LanguageInfo langInfo, string newCulture)
        {
            List<LanguageInfo> langs;

            //remove the old culture
            if (!string.IsNullOrEmpty(langInfo.Culture))
            {
                // Only the lookup table moves here; langInfo.Culture itself is not assigned in
                // this method.
                langs = (List<LanguageInfo>)Cultures[langInfo.Culture.ToLower()];
                if (langs != null)
                {
                    langs.Remove(langInfo);

                    if (langs.Count == 0)
                        Cultures.Remove(langInfo.Culture.ToLower());
                }
            }

            //add the new culture
            langs = (List<LanguageInfo>)Cultures[newCulture.ToLower()];
            // Adds the language to the new culture's list, creating the list and the key when the
            // culture is not yet present.
            if (langs != null)
            {
                langs.Add(langInfo);
            }
            else
            {
                langs = new List<LanguageInfo> { langInfo };
                Cultures.Add(newCulture.ToLower(), langs);
            }

            //if we're selected, deselect any language selected with the same culture
            if (langInfo.ListViewItem.Checked)
            {
                // This list now holds every language with the new culture, so the loop unchecks
                // all of them except langInfo.
                foreach (LanguageInfo langInfo2 in langs)
                {
                    if (langInfo2 != langInfo)
                        langInfo2.ListViewItem.Checked = false;
                }
            }
        }
        #endregion

        public void SaveSettings()
        {
            string filename;
            XmlTextWriter writer;

            // Example: adding one user theme and removing another sets the flag, so the whole user
            // file is rewritten with the current list.
            if (templatesChanged)
            {
                filename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "norleVo\\ImageTemplates.xml");

                writer = null;
                try
                {
                    // A null encoding makes XmlTextWriter write UTF-8. On success
                    // WriteTemplateFile closes the writer, and the catch only closes it when
                    // writing fails.
                    writer = new XmlTextWriter(filename, null);

                    WriteTemplateFile(writer, m_Themes);
                }
                catch(Exception)
                {
                    if (writer != null)
                        writer.Close();
                }
            }

            // Recreates the folder that holds settings.bin so that opening the FileStream below
            // can't fail for want of it.
            filename = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            
            //create the settings dir if it doesn't exist
            if (!Directory.Exists(filename + "\\norleVo"))
                Directory.CreateDirectory(filename + "\\norleVo");

             
            // FileMode.Create truncates an existing file, so the whole file is rewritten on every
            // save.
            using (FileStream fs = new FileStream(filename + "\\norleVo\\settings.bin", FileMode.Create, FileAccess.Write))
            {
                // The header string must match the one LoadSettingsFile checks, or the file is not
                // read at all.
                WriteFiles.WriteHeader(fs, "IUSTFV2");
                
                // Each record is a tag byte followed by its value, written by the WriteFiles
                // helpers; LoadSettingsFile switches on the same tag numbers.
                if (WindowPositionSet)
                {
                    WriteFiles.WriteInt(fs, 1, m_WindowPosition.X);
                    WriteFiles.WriteInt(fs, 2, m_WindowPosition.Y);
                }
                WriteFiles.WriteInt(fs, 3, m_WindowSize.Width);
                WriteFiles.WriteInt(fs, 4, m_WindowSize.Height);
                
                // The window state is stored as a small integer: Maximized 2, Minimized 1, Normal
                // 0. LoadSettingsFile maps these back, and any other value leaves the state as it
                // was.
                switch(m_WindowState)
                {
                    case FormWindowState.Maximized:
                        WriteFiles.WriteInt(fs, 5, 2);
                        break;
                    case FormWindowState.Minimized:
                        WriteFiles.WriteInt(fs, 5, 1);
                        break;
                    case FormWindowState.Normal:
                        WriteFiles.WriteInt(fs, 5, 0);
                        break;
                }

                WriteFiles.WriteBool(fs, 6, m_DesignerToolboxCollapsed);

                WriteFiles.WriteInt(fs, 7, (int)m_ProxyType);
                WriteFiles.WriteDeprecatedString(fs, 8, m_ProxyAddress);
                WriteFiles.WriteInt(fs, 9, m_ProxyPort);
                WriteFiles.WriteBool(fs, 16, m_ProxyBypassForLocal);

                WriteFiles.WriteInt(fs, 17, (int)m_DesignerUpdate);

                WriteFiles.WriteInt(fs, 18, m_ErrorWindowSize.Width);
                WriteFiles.WriteInt(fs, 19, m_ErrorWindowSize.Height);

                // Each history entry is written as title (65), directory (66) and date (67), in
                // that order. Load relies on this order because tags 66 and 67 fill the entry most
                // recently added by 65.
                foreach (ProjectHistory history in History)
                {
                    if (string.IsNullOrEmpty(history.Title))
                        WriteFiles.WriteDeprecatedString(fs, 65, "[Untitled project]");
                    else
                        WriteFiles.WriteDeprecatedString(fs, 65, history.Title);

                    WriteFiles.WriteDeprecatedString(fs, 66, history.FullDirectory);
                    WriteFiles.WriteDateTime(fs, 67, history.DateModified);
                    // A bare byte after each history entry. LoadSettingsFile has no case for 137
                    // and passes it to ReadFiles.SkipField.
                    fs.WriteByte(137);
                }

                // VersionFrom is always written; the byte arrays are written only when present,
                // and tag 35 repeats once for each ExtensionsUsed entry.
                WriteFiles.WriteInt(fs, 32, Trial.VersionFrom);
                if (Trial.EncryptedDate != null)
                    WriteFiles.WriteByteArray(fs, 33, Trial.EncryptedDate);
                if (Trial.EncryptedDaysUsed != null)
                    WriteFiles.WriteByteArray(fs, 34, Trial.EncryptedDaysUsed);
                if (Trial.ExtensionsUsed != null)
                {
                    foreach (byte[] extensionData in Trial.ExtensionsUsed)
                        WriteFiles.WriteByteArray(fs, 35, extensionData);
                }
                // A bare byte with no value. Because it is always written, a file saved here sets
                // Trial.ContinuousDays when it is loaded.
                fs.WriteByte(128);

                // Only the mode is stored: true means ACTIVE and false means PASV.
                WriteFiles.WriteBool(fs, 36, FTPConnectMode == FTPConnectMode.ACTIVE);
                WriteFiles.WriteBool(fs, 37, AllowFTPConnectionFallback);

                // The end byte that stops the read loop in LoadSettingsFile.
                fs.WriteByte(255);
            }
        }

        public void LoadSettings()
        {
            string folderAppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string settingsFilename = Path.Combine(folderAppData, "norleVo\\settings.bin");


            //get the directory
            if (!Directory.Exists(folderAppData + "\\norleVo"))
            {
                // When only the InstantUpdate folder exists, it is renamed to norleVo so its files
                // stay in use instead of an empty folder being created.
                if (Directory.Exists(folderAppData + "\\InstantUpdate"))
                    Directory.Move(folderAppData + "\\InstantUpdate", folderAppData + "\\norleVo");
                else
                    Directory.CreateDirectory(folderAppData + "\\norleVo");
            }

            //load the settingsFilename file
            if (File.Exists(settingsFilename))
            {
                FileStream fs = null;
                try
                {
                    using(fs= new FileStream(settingsFilename, FileMode.Open, FileAccess.Read))
                    {
                        // Fields already read before a failure keep their loaded values; the
                        // exception is swallowed below and the rest stay at their defaults.
                        LoadSettingsFile(fs);
                    }
                }
                catch(Exception)
                {
                    // The using block has already disposed the stream by this point; a failed load
                    // is otherwise silent.
                    if (fs != null)
                        fs.Close();
                }
            }
        }

        public void LoadImageTemplates()
        {
            // Built-in templates sit beside the executable, and user templates sit in the per-user
            // AppData folder.
            string filename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates\\ImageTemplates.xml");
            string userFilename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "norleVo\\ImageTemplates.xml");

            XmlTextReader reader = null;
            try
            {
                reader = new XmlTextReader(filename);
                reader.XmlResolver = null;

                //read the templates from the xml file
                ReadTemplateFile(reader, m_Themes, false);
            }
            catch (Exception)
            {
                if (reader != null)
                    reader.Close();
            }

            // User templates are gathered apart from the built-ins so that overriding ones can be
            // merged into them before the rest are appended.
            List<ClientTheme> userTemplates = new List<ClientTheme>();

            try
            {
                reader = new XmlTextReader(userFilename);
                reader.XmlResolver = null;

                //read the templates from the xml file
                ReadTemplateFile(reader, userTemplates, true);
            }
            catch (Exception)
            {
                if (reader != null)
                    reader.Close();
            }

            //find any templates that should override the built-in templates
            for (int i = 0; i < userTemplates.Count; i++)
            {
                // A failure while merging one user template is ignored, and the loop goes on to
                // the next one.
                try
                {
                    // FindTheme returns 0 when no name matches, so an override naming an unknown
                    // theme is kept as a user theme rather than merged into the first theme.
                    if (!string.IsNullOrEmpty(userTemplates[i].OverridesName) && m_Themes.Exists(t => string.Compare(t.Name.Trim(), userTemplates[i].OverridesName.Trim(), true) == 0))
                    {
                        // Removing at i shifts the next template into slot i, so i-- makes the
                        // loop look at that slot again instead of skipping it.
                        m_Themes[FindTheme(userTemplates[i].OverridesName)].Merge(userTemplates[i]);
                        userTemplates.Remove(userTemplates[i]);
                        i--;
                    }
                }
                catch
                {
                }
            }

            // Only user templates that overrode nothing remain, and they are added after every
            // built-in theme.
            m_Themes.AddRange(userTemplates);

            //make the relative paths absolute
            for (int i = 0; i < m_Themes.Count; i ++)
            {
                // The first Count minus userTemplates.Count entries are built-ins and resolve
                // against the Templates folder; the rest resolve against the AppData folder. For
                // example, with 5 built-ins and 2 user themes, indexes 0 to 4 use the Templates
                // folder and 5 and 6 use AppData.
                if (i < m_Themes.Count - userTemplates.Count)
                    RelativeToAbsolute(i, Path.GetDirectoryName(filename));
                else
                    RelativeToAbsolute(i, Path.GetDirectoryName(userFilename));
            }
        }

        public void LoadLanguages()
        {
            string builtInFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages\\");
            string customFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "norleVo\\Languages\\");

            List<string> builtInLanguageFilenames = new List<string>();
            List<string> customLanguageFilenames = new List<string>();

            if (Directory.Exists(builtInFolder))
                builtInLanguageFilenames.AddRange(Directory.GetFiles(builtInFolder, "*.xml", SearchOption.TopDirectoryOnly));

            if (Directory.Exists(customFolder))
                customLanguageFilenames.AddRange(Directory.GetFiles(customFolder, "*.xml", SearchOption.TopDirectoryOnly));


            // English is built in without any file, and a null filename is passed as its location.
            EnglishLanguage = new LanguageInfo(null) {EnglishName = "English", Culture = "en-US"};
            BuiltInLanguages.Add(EnglishLanguage);
            // Hashtable.Add throws on an existing key, so this method must run only once, and no
            // built-in file may use the culture "en-US" in any letter case.
            Cultures.Add(EnglishLanguage.Culture.ToLower(), new List<LanguageInfo> { EnglishLanguage });

            foreach (string builtInLanguageFilename in builtInLanguageFilenames)
            {
                LanguageInfo info = ReadLanguageInfo(builtInLanguageFilename);
                if (info != null)
                {
                    BuiltInLanguages.Add(info);
                    // Every built-in language gets its own new list, so two built-in files with
                    // the same culture make Add throw.
                    Cultures.Add(info.Culture.ToLower(), new List<LanguageInfo> { info });
                }
            }

            foreach (string customLanguageFilename in customLanguageFilenames)
            {
                // Passing false makes unreadable or incomplete custom files return null and be
                // skipped instead of throwing.
                AddLanguage(customLanguageFilename, false);
            }
        }

        #region Private Helper Methods

        static LanguageInfo ReadLanguageInfo(string filename)
        {
            XmlTextReader reader = null;
            // The info starts with null names, and the loop below fills them.
            LanguageInfo info = new LanguageInfo(filename);

            try
            {
                reader = new XmlTextReader(filename);
                reader.XmlResolver = null;
                // Reading stops as soon as all three values are found, so elements after them are
                // never parsed. Element names are compared while ignoring case, so "langen"
                // matches "LangEn".
                while (reader.Read() && (info.EnglishName == null || info.NativeName == null || info.Culture == null))
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.LocalName.Equals("LangEn", StringComparison.CurrentCultureIgnoreCase))
                        {
                            info.EnglishName = reader.ReadString();
                        }
                        else if (reader.LocalName.Equals("Lang", StringComparison.CurrentCultureIgnoreCase))
                        {
                            info.NativeName = reader.ReadString();
                        }
                        else if (reader.LocalName.Equals("Culture", StringComparison.CurrentCultureIgnoreCase))
                        {
                            info.Culture = reader.ReadString();
                        }
                    }
                }
                reader.Close();
            }
            catch(Exception)
            {
                if (reader != null)
                    reader.Close();
            }
            
            // A file missing any of the three values, or failing to parse before they are
            // found, gives null.
            return info.EnglishName == null || info.NativeName == null || info.Culture == null ? null : info;
        }

        void RelativeToAbsolute(int i, string path)
        {
            ClientTheme theme = m_Themes[i];

            bool modified = false;

            // Rooted paths stay as they are. For example, "top.png" from a built-in template
            // becomes the Templates folder combined with "top.png".
            if (theme.SideFilename != null && !Path.IsPathRooted(theme.SideFilename))
            {
                modified = true;
                theme.SideFilename = Path.Combine(path, theme.SideFilename);
            }

            if (theme.TopFilename != null && !Path.IsPathRooted(theme.TopFilename))
            {
                modified = true;
                theme.TopFilename = Path.Combine(path, theme.TopFilename);
            }

            // The theme is written back to its slot only when a path changed.
            if (modified)
                m_Themes[i] = theme;
        }

        void LoadSettingsFile(Stream fs)
        {
            // The index of the last history entry added by tag 65. Tags 66 and 67 write into
            // History[historyIndex], so a 66 or 67 with no preceding 65 would index -1.
            int historyIndex = -1;

            // A file with the wrong header is closed and ignored, and every field keeps its
            // default.
            if (!ReadFiles.IsHeaderValid(fs, "IUSTFV2"))
            {
                fs.Close();
                return;
            }

            // Each pass reads one tag byte and its value. At the end of the stream ReadByte
            // returns -1, and the cast to byte turns it into 255, the same value given as the end
            // byte.
            for (byte b = (byte)fs.ReadByte(); !ReadFiles.ReachedEndByte(fs, b, 255); b = (byte)fs.ReadByte())
            {
                switch (b)
                {
                    case 1:
                        // Only tag 1 raises the flag, and SaveSettings always writes tags 1 and 2
                        // together.
                        WindowPositionSet = true;
                        m_WindowPosition.X = ReadFiles.ReadInt(fs);
                        break;
                    case 2:
                        m_WindowPosition.Y = ReadFiles.ReadInt(fs);
                        break;
                    case 3:
                        m_WindowSize.Width = ReadFiles.ReadInt(fs);
                        break;
                    case 4:
                        m_WindowSize.Height = ReadFiles.ReadInt(fs);
                        break;
                    case 5:
                        // Uses the same 2/1/0 mapping as SaveSettings; an unknown number leaves
                        // m_WindowState unchanged.
                        switch (ReadFiles.ReadInt(fs))
                        {
                            case 2:
                                m_WindowState = FormWindowState.Maximized;
                                break;
                            case 1:
                                m_WindowState = FormWindowState.Minimized;
                                break;
                            case 0:
                                m_WindowState = FormWindowState.Normal;
                                break;
                        }
                        break;
                    case 6:
                        m_DesignerToolboxCollapsed = ReadFiles.ReadBool(fs);
                        break;
                    case 7:
                        // The integer is cast to the enum without checking its range.
                        m_ProxyType = (ProxyType)ReadFiles.ReadInt(fs);
                        break;
                    case 8:
                        m_ProxyAddress = ReadFiles.ReadDeprecatedString(fs);
                        break;
                    case 9:
                        m_ProxyPort = ReadFiles.ReadInt(fs);
                        break;
                    case 16:
                        m_ProxyBypassForLocal = ReadFiles.ReadBool(fs);
                        break;
                    case 17:
                        m_DesignerUpdate = (UpdateType)ReadFiles.ReadInt(fs);
                        break;
                    case 18:
                        m_ErrorWindowSize.Width = ReadFiles.ReadInt(fs);
                        break;
                    case 19:
                        m_ErrorWindowSize.Height = ReadFiles.ReadInt(fs);
                        break;
                    case 32:
                        Trial.VersionFrom = ReadFiles.ReadInt(fs);
                        break;
                    case 33:
                        Trial.EncryptedDate = ReadFiles.ReadByteArray(fs);
                        break;
                    case 34:
                        Trial.EncryptedDaysUsed = ReadFiles.ReadByteArray(fs);
                        break;
                    case 35:
                        // Each tag 35 adds one array, and the list is created the first time one
                        // appears.
                        if (Trial.ExtensionsUsed == null)
                            Trial.ExtensionsUsed = new List<byte[]>();
                        Trial.ExtensionsUsed.Add(ReadFiles.ReadByteArray(fs));
                        break;
                    case 128:
                        // Byte 128 has no value to read, so only the tag byte is consumed.
                        Trial.ContinuousDays = true;
                        break;
                    case 36:
                        if (ReadFiles.ReadBool(fs))
                            FTPConnectMode = FTPConnectMode.ACTIVE;
                        else
                            FTPConnectMode = FTPConnectMode.PASV;
                        break;
                    case 37:
                        AllowFTPConnectionFallback = ReadFiles.ReadBool(fs);
                        break;
                    case 65:
                        History.Add(new ProjectHistory(ReadFiles.ReadDeprecatedString(fs)));
                        historyIndex++;
                        break;
                    case 66:
                        History[historyIndex].FullDirectory = ReadFiles.ReadDeprecatedString(fs);
                        break;
                    case 67:
                        History[historyIndex].DateModified = ReadFiles.ReadDateTime(fs);
                        break;

                    //version 2.5.3 and earlier stuff
                    case 10: //project_title_field
                    case 11: //project_title
                    case 12: //project_location
                    case 13: //project_data_directory
                    case 14: //project_message
                    case 15: //project_icon
                    case 20: //pre_install_build
                    case 21: //pre_install_args
                    case 22: //pre_install_run
                    case 23: //pre_install_dowait
                    case 24: //pre_install_desktopicon
                    case 25: //topimage_file
                    case 26: //topimage_indent
                    case 27: //topimage_color
                    case 28: //sideimage_file
                    case 29: //sideimage_color
                    case 30: //template_count
                    case 31: //template_selected
                        // These tags are no longer used; SkipField moves past their values so that
                        // the next tag byte lines up.
                        ReadFiles.SkipField(fs, b);
                        break;
                    // Unknown tags, including the 137 written after each history entry, also go to
                    // SkipField.
                    default:
                        ReadFiles.SkipField(fs, b);
                        break;
                }
            }

            try
            {
                if (m_ProxyType == ProxyType.NoProxy)
                    WebRequest.DefaultWebProxy = null;
                else if (m_ProxyType == ProxyType.CustomProxy)
                    WebRequest.DefaultWebProxy = new WebProxy(new Uri("http://" + m_ProxyAddress + ":" + m_ProxyPort), m_ProxyBypassForLocal);
            }
            catch (Exception)
            {
                //Creating the proxy variables shouldn' never fail.
                //However, if it somehow does, reset to default IE proxy


                m_ProxyType = ProxyType.DefaultIE;
            }
        }

        static void ReadTemplateFile(XmlTextReader reader, List<ClientTheme> templates, bool userThemes)
        {
            // A new ClientTheme is made after each Template element, so each list entry is a
            // separate object.
            ClientTheme theme = new ClientTheme();

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName.Equals("Template"))
                {
                    ReadTemplateNode(reader, theme);
                    templates.Add(theme);
                    // Set after Add on the same reference, so the entry in the list still carries
                    // the flag.
                    theme.UserTheme = userThemes;
                    theme = new ClientTheme();
                }

            }

            reader.Close();
        }

        static void ReadTemplateNode(XmlTextReader reader, ClientTheme theme)
        {
            // Stops at the closing Template tag, so the caller's loop resumes after this template.
            while (reader.Read())
            {
                //if we've reached the closing "Template" tag
                if (reader.NodeType == XmlNodeType.EndElement
                 && reader.LocalName == "Template")
                {
                    break; //break out of this method
                }


                // <Template>
                //  <Name ---->
                //  <TopImage> (child item)
                //  <SideImage> (child item)
                // </Template>
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // TopImage and SideImage are read by their own loops, which run up to their
                    // end tags, so their inner Filename elements never reach this if-chain.
                    if (reader.LocalName.Equals("Name"))
                        theme.Name = reader.ReadString();
                    else if (reader.LocalName.Equals("Overrides"))
                        theme.OverridesName = reader.ReadString();
                    else if (reader.LocalName.Equals("TopImage"))
                        ReadTopImage(reader, theme);
                    else if (reader.LocalName.Equals("SideImage"))
                        ReadSideImage(reader, theme);
                }
            }
        }

        static void ReadSideImage(XmlTextReader reader, ClientTheme theme)
        {
            // Reads until the closing SideImage tag, keeping the last Filename value found.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement
                 && reader.LocalName == "SideImage")
                {
                    break;
                }

                // <SideImage>
                //  <Filename ----->
                // </SideImage>

                if (reader.NodeType == XmlNodeType.Element &&
                    reader.LocalName.Equals("Filename"))
                {
                    theme.SideFilename = reader.ReadString();
                }
            }
        }

        static void ReadTopImage(XmlTextReader reader, ClientTheme theme)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement
                 && reader.LocalName == "TopImage")
                {
                    break;
                }

                // <TopImage>
                //  <Align ----->
                //  <Filename ----->
                //  <HeaderText>
                //      <Indent ----->
                //      <Color ----->
                //  </HeaderText>
                //  <HideDiv ----->
                // </TopImage>

                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName.Equals("Align"))
                    {
                        try
                        {
                            // The parse ignores case, so "fill" gives ImageAlign.Fill; any text
                            // the enum can't parse falls back to Left.
                            theme.Align = (ImageAlign)Enum.Parse(typeof(ImageAlign), reader.ReadString(), true);
                        }
                        catch (Exception)
                        {
                            theme.Align = ImageAlign.Left;
                        }
                    }

                    // Indent and Color sit inside HeaderText, but this loop sees every element
                    // within TopImage, so they are read here directly. A non-numeric Indent makes
                    // Convert.ToInt32 throw out of the whole template read, and the theme being
                    // read is not added. The presence of HideDiv alone sets the flag.
                    if (reader.LocalName.Equals("Filename"))
                        theme.TopFilename = reader.ReadString();
                    else if (reader.LocalName.Equals("Indent"))
                        theme.TextIndent = Convert.ToInt32(reader.ReadString());
                    else if (reader.LocalName.Equals("Color"))
                        theme.TextColor = reader.ReadString();
                    else if (reader.LocalName.Equals("HideDiv"))
                        theme.HideHeaderDivider = true;
                }
            }

        }

        static void WriteTemplateFile(XmlTextWriter writer, List<ClientTheme> templates)
        {
            // Indentation uses one tab for each level.
            writer.Formatting = Formatting.Indented;
            writer.IndentChar = '\t';
            writer.Indentation = 1;

            //so we don't have xmlns:xsi stuff in the head element
            writer.Namespaces = false;

            writer.WriteStartDocument();
            writer.WriteStartElement("Templates");

            // Only user themes and built-ins that have been edited (those with OverridesName) are
            // written. Unedited built-ins come from the Templates folder instead.
            foreach (ClientTheme template in templates)
            {
                //don't save the built-in themes
                if (!template.UserTheme && string.IsNullOrEmpty(template.OverridesName))
                    continue;

                writer.WriteStartElement("Template");

                if (!string.IsNullOrEmpty(template.Name))
                {
                    writer.WriteStartElement("Name");
                    writer.WriteString(template.Name);
                    writer.WriteEndElement();
                }

                if (!string.IsNullOrEmpty(template.OverridesName))
                {
                    writer.WriteStartElement("Overrides");
                    writer.WriteString(template.OverridesName);
                    writer.WriteEndElement();
                }


                if (!string.IsNullOrEmpty(template.SideFilename))
                {
                    writer.WriteStartElement("SideImage");

                    //file
                    writer.WriteStartElement("Filename");
                    writer.WriteString(template.SideFilename);
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }

                if (!string.IsNullOrEmpty(template.TopFilename))
                {
                    writer.WriteStartElement("TopImage");

                    //align
                    writer.WriteStartElement("Align");
                    writer.WriteString(template.Align.ToString());
                    writer.WriteEndElement();

                    //file
                    writer.WriteStartElement("Filename");
                    writer.WriteString(template.TopFilename);
                    writer.WriteEndElement();

                    //header text
                    if (template.Align == ImageAlign.Fill)
                    {
                        // HeaderText, with Indent and optional Color, is written only for Fill
                        // alignment, so those values are dropped from the file for other
                        // alignments.
                        writer.WriteStartElement("HeaderText");
                        //indent
                        writer.WriteStartElement("Indent");
                        writer.WriteString(template.TextIndent.ToString());
                        writer.WriteEndElement();

                        //color
                        if (!string.IsNullOrEmpty(template.TextColor))
                        {
                            writer.WriteStartElement("Color");
                            writer.WriteString(template.TextColor);
                            writer.WriteEndElement();
                        }

                        writer.WriteEndElement();
                    }

                    //hideheaderdivider
                    if (template.HideHeaderDivider)
                    {
                        // An empty element marks the flag, matching the reader, which sets
                        // HideHeaderDivider whenever the element appears.
                        writer.WriteStartElement("HideDiv");
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            // The writer is closed here, so callers must not use it afterwards.
            writer.Flush();

            writer.Close();
        }

        #endregion
    }



}
