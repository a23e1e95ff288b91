/*
 * Keeps application-wide state: the settings file, the current workspace and folder, a shared
 * crypter keyed by Salt, and fixed build flags. The static constructor runs on first use of the
 * class, logs platform details and loads settings, preferring WOL.ini.backup over WOL.ini and
 * falling back to WOL.ini.default. After a restore from the backup it deletes that file and points
 * the settings back at WOL.ini. The workspace, folder and INI properties share one lock, while WAN
 * and UPnPLib are read and written without it.
 */
using System;
using System.IO;
using System.Windows.Forms;
using WOL;

namespace WOL
{
    public static class WOLApp
    {
        public const Boolean ISMONO = false;
        public const Boolean ISMOBILE = true;
        public const Boolean ISCMD = false;
        public const Boolean ISSERVER = false;

        public const String GUID = "{6E424BFC-FD43-467e-8A75-3D3F32A8CC2F}";

        private static Object THREADLOCK = new Object();
        private static IniFile _INI = new IniFile();

        private static Boolean _WAN = false;

        private static WOLWorkspace _WORKSPACE = null;
        private static WOLFolder _CurrentFolder = null;

        /// <summary>
        /// Salt returns the constant GUID, so this initializer does not depend on the order in
        /// which static fields are set up.
        /// </summary>
        private static readonly RijndaelCrypter2 _Crypter = new RijndaelCrypter2(Salt);

        /// <summary>
        /// Returns null with no workspace and the root folder when no folder was chosen. Otherwise
        /// it looks the stored folder up by GUID in the current root tree, so a folder object kept
        /// from earlier is resolved within that tree.
        /// </summary>
        public static WOLFolder CurrentFolder
        {
            get
            {
                lock (THREADLOCK)
                {
                    if (_WORKSPACE == null)
                    {
                        return null;
                    }

                    if (_CurrentFolder == null)
                    {
                        return _WORKSPACE.RootFolder;
                    }

                    return _WORKSPACE.RootFolder.GetFolder(_CurrentFolder.GUID, WOLFolder.FolderIDTypes.GUID);
                }
            }
            set
            {
                lock (THREADLOCK)
                {
                    _CurrentFolder = value;
                }
            }
        }

        public static Boolean ISPS
        {
            get
            {
                return false;
            }
        }

        public static RijndaelCrypter2 Crypter
        {
            get
            {
                return _Crypter;
            }
        }

        public static String Salt
        {
            get
            {
                return GUID;
            }
        }

        public static Boolean WAN
        {
            get
            {
                return _WAN;
            }
            set
            {
                _WAN = value;
            }
        }

        public static WOLFolder NETWORK
        {
            get
            {
                // Reads the locked property once, so a workspace set to null meanwhile is not read
                // again.
                WOLWorkspace ws = WORKSPACE;
                if (ws == null)
                {
                    return null;
                }

                return ws.NetworkFolder;
            }
        }

        public static WOLWorkspace WORKSPACE
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _WORKSPACE;
                }
            }
            // Resets the current folder to the new workspace's root, or to null, so a folder from
            // the previous workspace is not carried over.
            set
            {
                lock (THREADLOCK)
                {
                    _WORKSPACE = value;

                    if (value != null)
                    {
                        _CurrentFolder = _WORKSPACE.RootFolder;
                    }
                    else
                    {
                        _CurrentFolder = null;
                    }
                }
            }
        }

        public static IniFile INI
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _INI;
                }
            }
            set
            {
                lock (THREADLOCK)
                {
                    _INI = value;
                }
            }
        }

        public static IUPnPLib UPnPLib = null;

        /// <summary>
        /// Any exception thrown here reaches callers as a TypeInitializationException on first use
        /// of WOLApp.
        /// </summary>
        static WOLApp()
        {
            DEV.Debug("Platform: " + Environment.OSVersion.Platform.ToString(), DEV.DebugLevel.Dev);
            DEV.Debug("Version: " + Environment.OSVersion.Version.ToString(), DEV.DebugLevel.Dev);
            DEV.Debug("Is32Bit: " + WindowsVersion.Is32Bit.ToString(), DEV.DebugLevel.Dev);
            DEV.Debug("Is64Bit: " + WindowsVersion.Is64Bit.ToString(), DEV.DebugLevel.Dev);
            if (WindowsVersion.Is64Bit)
                DEV.Debug("WoW: " + WindowsVersion.Is64BitWoW.ToString(), DEV.DebugLevel.Dev);
            DEV.Debug("IsServer: " + WindowsVersion.IsServer.ToString(), DEV.DebugLevel.Dev);
            DEV.Debug("IsServer2003: " + WindowsVersion.IsServer2003.ToString(), DEV.DebugLevel.Dev);
            DEV.Debug("IsServer2008: " + WindowsVersion.IsServer2008.ToString(), DEV.DebugLevel.Dev);
            DEV.Debug("IsWin7: " + WindowsVersion.IsWin7.ToString(), DEV.DebugLevel.Dev);
            DEV.Debug("IsWinVista: " + WindowsVersion.IsWinVista.ToString(), DEV.DebugLevel.Dev);
            DEV.Debug("IsWinVistaOrHigher: " + WindowsVersion.IsWinVistaOrHigher.ToString(), DEV.DebugLevel.Dev);
            DEV.Debug("IsWinXP: " + WindowsVersion.IsWinXP.ToString(), DEV.DebugLevel.Dev);
            DEV.Debug("IsMobile: " + WindowsVersion.IsMobile.ToString(), DEV.DebugLevel.Dev);
            DEV.Debug("IsMobileDevice: " + WindowsVersion.IsMobileDevice.ToString(), DEV.DebugLevel.Dev);
            DEV.Debug("IsPocketPC: " + WindowsVersion.IsPocketPC.ToString(), DEV.DebugLevel.Dev);
            DEV.Debug("IsSmartphone: " + WindowsVersion.IsSmartphone.ToString(), DEV.DebugLevel.Dev);
            DEV.Debug("CMD: " + ISCMD.ToString(), DEV.DebugLevel.Dev);
            DEV.Debug("PS: " + ISPS.ToString(), DEV.DebugLevel.Dev);
            DEV.Debug("ISSERVER: " + ISSERVER.ToString(), DEV.DebugLevel.Dev);

            String iniFile = Path.Combine(Tools.ApplicationFolder, "WOL.ini");
            if (File.Exists(Path.Combine(Tools.ApplicationFolder, "WOL.ini.backup")))
            {
                iniFile = Path.Combine(Tools.ApplicationFolder, "WOL.ini.backup");
            }

            // Load returns false for a missing file with Password still null, but sets Password to
            // "" when the parse or password step fails. A non-null password therefore stops
            // startup here, while a missing file falls through to the defaults.
            if (!INI.Load(iniFile))
            {
                if (INI.Password != null)
                {
                    throw new Exception("Settings decryption failed");
                }

                if (File.Exists(Path.Combine(Tools.ApplicationFolder, "WOL.ini.backup")))
                {
                    MessageBox.Show("The backed up configuration could not be loaded.", "Could not restore configuration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                }

                if (File.Exists(Path.Combine(Tools.ApplicationFolder, "WOL.ini.default")))
                {
                    INI.Load(Path.Combine(Tools.ApplicationFolder, "WOL.ini.default"));
                }

                // Loading the default file changes FileName, and a failed load clears it, so it is
                // set back to the path that was tried, and a later Save writes there.
                INI.FileName = iniFile;
            }

            // After a restore the backup is deleted and FileName is pointed at WOL.ini, so the
            // next Save writes the main file and the next start does not restore again.
            if (iniFile.EndsWith(".backup"))
            {
                try
                { File.Delete(Path.Combine(Tools.ApplicationFolder, "WOL.ini.backup")); }
                catch (Exception e)
                { MessageBox.Show("The restored configurations backup file could not be deleted:\n\n" + e.Message, "Error deleting backup file", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1); }

                INI.FileName = Path.Combine(Tools.ApplicationFolder, "WOL.ini");
            }
            // Logs only the key names, not their values.
            foreach (String key in INI.Keys)
            {
                DEV.Debug("INI: " + key, DEV.DebugLevel.Dev);
            }
        }
    }
}
