/*
 * Collects diagnostic messages for the application: each call writes the text to the debugger
 * output and appends it, prefixed with the local time and a tab, to debug.log in
 * Tools.ApplicationFolder. A shared lock serializes writers so lines from different threads do not
 * interleave. Any file error is swallowed, so logging never raises an exception to the caller.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace WOL
{
    public static class DEV
    {
        #region Debug

        /// <summary>
        /// Verbosity scale from None to All; the numeric values order the levels.
        /// </summary>
        public enum DebugLevel : int
        {
            None = 0,
            Exceptions = 1,
            Dev = 2,
            All = 3
        }

        private static DEV.DebugLevel _Level = DEV.DebugLevel.None;
        private static readonly object THREADLOCK = new object();

        static DEV()
        {
            // The static constructor raises the level to All before first use, replacing the
            // field's None initializer.
            _Level = DEV.DebugLevel.All;
        }

        public static DEV.DebugLevel Level
        {
            get
            {
                return _Level;
            }
        }

        public static void Debug(string text)
        {
            // Messages logged without an explicit level are tagged All.
            DEV.Debug(text, DEV.DebugLevel.All);
        }

        public static void Debug(string text, DEV.DebugLevel l)
        {
            lock (THREADLOCK)
            {
                System.Diagnostics.Debug.WriteLine(text);
                try
                {
                    string FILENAME = Path.Combine(Tools.ApplicationFolder, "debug.log");

                    bool log = true;

                    if (log)
                    {
                        if (!File.Exists(FILENAME))
                        {
                            File.Create(FILENAME).Close();
                        }
                    }

                    if (File.Exists(FILENAME))
                    {
                        using (StreamWriter w = new StreamWriter(new FileStream(FILENAME, FileMode.Append, FileAccess.Write, FileShare.Read)))
                        {
                            w.WriteLine(DateTime.Now.ToString() + "\t" + text);
                            w.Close();
                        }
                    }
                }
                catch
                {
                }
            }
        }

        #endregion
    }
}
