/*
 * Loads every WOLT.*.language file from the application folder, then from \Storage Card\ when it
 * exists, into one list of IniFile objects in the static constructor, picking a default language
 * along the way. CurrentLanguage selects a loaded file by its Language.Name value and falls back
 * to the default, raising LanguageChanged either way. GetString picks the default on first use
 * when nothing was selected, then looks a key up in the current file, then in the default file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

namespace WOL
{
    /// <summary>
    /// Reads Language Files and returns (any needed) strings in the current language.
    /// </summary>
    public static class Language
    {
        /// <summary>
        /// Current language
        /// </summary>
        private static IniFile _CurrentLanguage = null;
        /// <summary>
        /// Current languages
        /// </summary>
        private static List<IniFile> _Languages = new List<IniFile>();
        /// <summary>
        /// default language
        /// </summary>
        private static IniFile _DefaultLanguage = null;
        /// <summary>
        /// name of the default language
        /// </summary>
        private static string DEFAULTLANGUAGENAME = "Deutsch";

        /// <summary>
        /// creates the object
        /// </summary>
        static Language()
        {
            // Lowercased so it can be compared with the lowercased file-name part below, e.g.
            // de-DE becomes de-de.
            string cul = System.Globalization.CultureInfo.CurrentCulture.Name.ToLower();
            // Nach Language.File im Programmit Installationsverzeichnis und auf Speicherkarte schauen (Directory.GetFiles("*.language")).
            string[] files = System.IO.Directory.GetFiles(Tools.ApplicationFolder, "WOLT.*.language");
            foreach (string n in files)
            {
                string fp = System.IO.Path.GetFileName(n);
                IniFile iniFile = new IniFile(n, true);
                // The text RX.PARSELANFN.Replace yields with $1, lowercased and followed by a
                // hyphen, must start the culture name; on a match that file's Language.Name
                // becomes the default name.
                if (cul.StartsWith(RX.PARSELANFN.Replace(fp, "$1").ToLower() + "-"))
                {
                    DEFAULTLANGUAGENAME = iniFile["Language.Name"];
                }
                // Each file is checked against the default name as it stands when that file is
                // read, so a later culture match does not revisit earlier files; the last match
                // wins.
                if (iniFile["Language.Name"] == DEFAULTLANGUAGENAME)
                {
                    _DefaultLanguage = iniFile;
                }
                _Languages.Add(iniFile);
            }
            if (System.IO.Directory.Exists(@"\Storage Card\"))
            {
            // Files here are not matched against the culture but can still replace the default, as
            // they are read after the application folder.
            files = System.IO.Directory.GetFiles(@"\Storage Card\", "WOLT.*.language");
            foreach (string n in files)
            {
                IniFile iniFile = new IniFile(n, true);
                if (iniFile["Language.Name"] == DEFAULTLANGUAGENAME)
                {
                    _DefaultLanguage = iniFile;
                }
                _Languages.Add(iniFile);
            }
            }
        }
        /// <summary>
        /// Gets or sets the current language
        /// </summary>
        public static string CurrentLanguage
        {
            get
            {
                // Empty until a language is selected.
                if (_CurrentLanguage == null) return "";
                return _CurrentLanguage["Language.Name"];
            }
            set
            {
                // Setting the name already selected does nothing and raises no event.
                if (_CurrentLanguage != null) { if (value == _CurrentLanguage["Language.Name"]) { return; } }
                foreach (IniFile lang in _Languages)
                {
                    // The first loaded file with that name wins, in load order.
                    if (lang["Language.Name"] == value)
                    {
                        _CurrentLanguage = lang;
                        OnLanguageChanged(CurrentLanguage);
                        return;
                    }
                }
                // An unknown name selects the default, which may be null, and still raises
                // LanguageChanged, even when the default was already selected.
                _CurrentLanguage = _DefaultLanguage;
                OnLanguageChanged(CurrentLanguage);
            }
        }
        public static string Developer
        {
            get
            {
                if (_CurrentLanguage == null) return "";
                return _CurrentLanguage["Language.Developer"];
            }
        }
        public static string[] Languages
        {
            get
            {
                // Names come in load order; a name loaded from both folders appears twice.
                List<string> list = new List<string>();
                foreach (IniFile lang in _Languages)
                {
                    list.Add(lang["Language.Name"]);
                }
                return list.ToArray();
            }
        }
        /// <summary>
        /// gets a string by key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetString(string key)
        {
            if (_CurrentLanguage == null)
            {
                // First use without a selection goes through the setter, so LanguageChanged fires
                // here.
                CurrentLanguage = DEFAULTLANGUAGENAME;
            }
            if (_CurrentLanguage == null)
            {
                // Reached only when no loaded file carries the default name.
                throw new Exception("Could not load language");
            }
            // An empty value counts as missing: the default file is tried next, and a key found in
            // neither comes back marked, e.g. Main.Title gives $Main.Title.
            if (_CurrentLanguage[key] == "")
            {
                if (_DefaultLanguage == null || _DefaultLanguage[key] == "")
                {
                    return "$" + key;
                }
                else
                {
                    return _DefaultLanguage[key];
                }
            }
            else
            {
                return _CurrentLanguage[key];
            }
        }
        /// <summary>Occurs when Language is changed.</summary>
        public static event LanguageChangedDelegate LanguageChanged;
        private static void OnLanguageChanged(string language)
        {
            // Without subscribers the event is null, so it is checked before calling.
            if (LanguageChanged != null)
            {
                LanguageChanged(language);
            }
        }
        public delegate void LanguageChangedDelegate(string language);

    }

}
