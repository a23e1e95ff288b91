using System;
using System.Text;
using System.Runtime.InteropServices;

namespace WOL
{
    /// <summary>
    /// This class is used to work out what OS the module is currently running on.
    /// </summary>
    public static class WindowsVersion
    {
        /// <summary>
        /// The wide-character entry point is used only to read the platform type string into a
        /// StringBuilder.
        /// </summary>
        [DllImport("Coredll.dll", EntryPoint = "SystemParametersInfoW", CharSet = CharSet.Unicode)]
        private static extern int SystemParametersInfo4Strings(uint uiAction, uint uiParam,
            StringBuilder pvParam, uint fWinIni);

        private enum SystemParametersInfoActions : uint
        {
            SPI_GETPLATFORMTYPE = 0x0101
        }

        #region Flags

        #region General Windows

        /// <summary>
        /// Is this Vista or higher?
        /// </summary>
        public static bool IsWinVistaOrHigher { get { return false; } }

        /// <summary>
        /// Is this Windows 7 or higher?
        /// </summary>
        public static bool IsWin7OrHigher { get { return false; } }

        #endregion General Windows

        #region Specific Windows

        /// <summary>
        /// Is this specifically Windows Vista?
        /// </summary>
        public static bool IsWinVista { get { return false; } }

        /// <summary>
        /// Is this specifically Windows 7?
        /// </summary>
        public static bool IsWin7 { get { return false; } }

        /// <summary>
        /// Is this specifically Windows XP?
        /// </summary>
        public static bool IsWinXP { get { return false; } }

        /// <summary>
        /// Like the other desktop and server checks, this is fixed to false on the handheld.
        /// </summary>
        public static bool IsOlderThanWinXP { get { return false; } }
        #endregion Specific Windows

        #region Servers

        /// <summary>
        /// Is this any version of Windows Server?
        /// </summary>
        public static bool IsServer { get { return false; } }

        /// <summary>
        /// Is this specifically Windows Server 2003 or 2003 R2?
        /// </summary>
        public static bool IsServer2003 { get { return false; } }

        /// <summary>
        /// Is this server is specifically Windows Server 2008 (cannot tell the difference between 2008 and R2 in .NET so both will return true)
        /// </summary>
        public static bool IsServer2008 { get { return false; } }

        #endregion Servers

        #region Mobile

        /// <summary>
        /// Is this specifically what Microsoft classes as windows mobile
        /// </summary>
        public static bool IsMobile { get { return true; } }

        /// <summary>
        /// Is this Windows On Windows 64... the 32-bit emulation of the Microsoft.NET code on 64-bit windows versions (Server / Win7 64-bit, not on win Vista)
        /// </summary>
        static public bool Is64BitWoW
        {
            // This is always false in this build and is never read from the system.
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Is this any kind of 64-bit compiled .NET code
        /// </summary>
        public static bool Is64Bit
        {
            // The pointer size is 8 bytes only in a 64-bit process; Is32Bit checks for 4 instead.
            get { return System.IntPtr.Size == 8; }
        }

        /// <summary>
        /// Is this any kind of 32-bit compiled .NET code
        /// </summary>
        public static bool Is32Bit
        {
            get { return System.IntPtr.Size == 4; }
        }


        /// <summary>
        /// Is this Windows Mobile (Pocket PC or SmartPhone)?
        /// </summary>
        public static bool IsMobileDevice { get { return (IsSmartphone || IsPocketPC); } }

        /// <summary>
        /// Is this Windows Mobile SmartPhone edition?
        /// </summary>
        public static bool IsSmartphone { get { return (GetPlatformType() == "SmartPhone"); } }

        /// <summary>
        /// Is this Windows Mobile Pocket PC edition?
        /// </summary>
        public static bool IsPocketPC { get { return (GetPlatformType() == "PocketPC"); } }

        #endregion Mobile

        #endregion Flags

        #region GetPlatformType

        /// <summary>
        /// The system is queried again on every property read and nothing is cached, so
        /// IsMobileDevice can make two calls, one for each edition.
        /// </summary>
        static private string GetPlatformType()
        {
            // The capacity of 50 characters is also passed as uiParam, which tells the system how
            // much room the builder has.
            StringBuilder platformType = new StringBuilder(50);

            if (SystemParametersInfo4Strings((uint)SystemParametersInfoActions.SPI_GETPLATFORMTYPE,
             (uint)platformType.Capacity, platformType, 0) == 0)
            {
                // On failure an empty string comes back, so IsSmartphone, IsPocketPC and
                // IsMobileDevice all report false while IsMobile stays true.
                return "";
            }

            // Callers compare this with the edition names using exact, case-sensitive equality.
            return platformType.ToString();
        }

        #endregion GetPlatformType
    }
}
