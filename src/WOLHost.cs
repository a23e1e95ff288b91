/*
 * Holds one host's identity, addresses, wake settings, placement, device type, and scan and boot
 * state. Every field is private and is read or written under the single THREADLOCK object, and the
 * string setters turn null into "". Persistence goes through IObjectSerializable: GetData writes
 * each field into an IniFile under fixed keys and encodes it, and SetData decodes such a string
 * and overwrites the same fields in place. The folder object itself is not stored, only its GUID,
 * which FolderGUID reports until a Folder is assigned.
 */
using System;
using System.Collections.Generic;

namespace WOL
{
    /// <summary>
    /// A saved or found host. The GUID is generated fresh for each new instance and is replaced by
    /// the stored value when SetData runs.
    /// </summary>
    public class WOLHost : IObjectSerializable, IWOLTObject
    {
        #region "Enums"
        public enum HostIDTypes
        {
            GUID,
            Name,
            MAC,
            IP
        }
        public enum OnlineStatus
        {
            Unknown,
            Online,
            Offline
        }
        public enum ErrorType
        {
            Boot,
            Halt,
            Ping
        }
        public enum DisplayDeviceTypes
        {
            Other,
            Workstation,
            Server,
            Gateway,
            Printer,
            Scanner
        }
        #endregion

        #region "Declares"
        private string _GUID = Guid.NewGuid().ToString();
        private string _Name = "";
        private string _MAC = "";
        private List<string> _IPAddresses = new List<string>();
        /// <summary>
        /// Both ports start at 7; the constructor may replace them from the settings.
        /// </summary>
        private int _Port = 7;
        private string _Gateway = "";
        private int _GatewayPort = 7;
        private string _SecureOn = null;
        private WOLFolder _Folder = null;
        /// <summary>
        /// Only consulted while _Folder is null; SetData fills it from stored data.
        /// </summary>
        private string _FolderGUID = "";
        private string _WorkGroup = "";
        private string _Comment = "";
        private string _DeviceType = "";
        private string _UserDeviceType = "";
        private string _Manufacturer = "";
        private string _Hardware = "";
        private string _URL = "";
        /// <summary>
        /// Set when the object is created; SetData hands it to Tools.TryParseDateTime together with
        /// the stored text.
        /// </summary>
        private DateTime _Added = DateTime.Now;
        private DateTime _Updated = DateTime.MinValue;
        private DateTime _LastOnline = DateTime.MinValue;
        private DateTime _LastOffline = DateTime.MinValue;
        private DateTime _LastPing = DateTime.MinValue;
        private string _OnlineTime = "";
        private string _OfflineTime = "";
        private bool _DynamicIP = false;
        private bool _NoPing = false;
        /// <summary>
        /// Not written by GetData and not read by SetData, so a load leaves it as it was. The same
        /// holds for _Online, _Booting, _LastBoot and _BootTry.
        /// </summary>
        private bool _IsSaved = false;
        private OnlineStatus _Online = OnlineStatus.Unknown;
        private bool _Monitor = false;
        private bool _Booting = false;
        private bool _BootError = false;
        private bool _ShutdownError = false;
        private bool _PingError = false;
        private DateTime _LastBoot = DateTime.MinValue;
        private int _LastBootTime = 0;
        private int _BootTry = 0;
        /// <summary>
        /// Guards every field above. Members built from other properties, such as GatewayView and
        /// the Is... checks, take the lock once per property read, not across the whole expression.
        /// </summary>
        private readonly object THREADLOCK = new object();
        #endregion

        /// <summary>
        /// A new host starts on the WOL port of the settings, or 7 when it is unset or unreadable.
        /// </summary>
        public WOLHost()
        {
            int port;
            // Accepts only 1 to 65535 and then sets both ports: "9" gives 9 and 9, while "70000"
            // leaves both at 7.
            Tools.TryParseInt(WOLApp.INI["Port"], out port);
            if (port > 0 && port <= 65535)
            {
                _Port = port;
                _GatewayPort = port;
            }
        }

        #region "Identity and addresses"
        public string GUID { get { lock (THREADLOCK) return _GUID; } }
        public string Name { get { lock (THREADLOCK) return _Name; } set { lock (THREADLOCK) _Name = value != null ? value : ""; } }
        public string MAC { get { lock (THREADLOCK) return _MAC; } set { lock (THREADLOCK) _MAC = value != null ? value : ""; } }
        /// <summary>
        /// The live list; callers add to it and clear it.
        /// </summary>
        public List<string> IPAddresses { get { lock (THREADLOCK) return _IPAddresses; } }
        public string IPAddress
        {
            get
            {
                lock (THREADLOCK)
                {
                    // The first address in the list, or "" when there is none; HostEditor shows
                    // only this one.
                    return _IPAddresses.Count > 0 ? _IPAddresses[0] : "";
                }
            }
        }
        public string IPv4Address
        {
            get
            {
                lock (THREADLOCK)
                {
                    // Returns the first entry, in list order, that RX.IsValidIPv4 accepts. With
                    // two entries of which only the second passes, the second is returned; "" when
                    // none passes.
                    foreach (string ip in _IPAddresses)
                    {
                        if (RX.IsValidIPv4(ip)) return ip;
                    }
                    return "";
                }
            }
        }
        /// <summary>
        /// Joins in list order with ", ", giving for example "a, b"; an empty list gives "".
        /// </summary>
        public string IPAddressView { get { lock (THREADLOCK) return String.Join(", ", _IPAddresses.ToArray()); } }
        #endregion

        #region "Waking"
        public int Port { get { lock (THREADLOCK) return _Port; } set { lock (THREADLOCK) _Port = value; } }
        public string Gateway { get { lock (THREADLOCK) return _Gateway; } set { lock (THREADLOCK) _Gateway = value != null ? value : ""; } }
        public int GatewayPort { get { lock (THREADLOCK) return _GatewayPort; } set { lock (THREADLOCK) _GatewayPort = value; } }
        /// <summary>
        /// Returns "" whenever there is no gateway, whatever the port; otherwise gateway "gw" and
        /// port 9 give "gw:9".
        /// </summary>
        public string GatewayView { get { return Gateway == "" ? "" : Gateway + ":" + GatewayPort.ToString(); } }
        /// <summary>
        /// The host's own SecureOn password, null when it has none; "" is stored as null.
        /// </summary>
        public string SecureOn { get { lock (THREADLOCK) return _SecureOn; } set { lock (THREADLOCK) _SecureOn = value == "" ? null : value; } }
        #endregion

        #region "Where it sits"
        /// <summary>
        /// Not serialized; SetData leaves it untouched, which is why HostEditor restores it itself.
        /// </summary>
        public WOLFolder Folder { get { lock (THREADLOCK) return _Folder; } set { lock (THREADLOCK) _Folder = value; } }
        /// <summary>
        /// The GUID of the folder that holds the host, or the stored one while it is in none.
        /// </summary>
        public string FolderGUID
        {
            get
            {
                // Reads the folder through its property, then picks a GUID. A host loaded with
                // FolderGUID "x" reports "x" until a Folder is assigned; after that, the folder's
                // own GUID wins.
                WOLFolder f = Folder;
                lock (THREADLOCK) return f != null ? f.GUID : _FolderGUID;
            }
        }
        /// <summary>
        /// Returns "" while the host is in no folder.
        /// </summary>
        public string FullFolderName { get { WOLFolder f = Folder; return f != null ? f.FullFolderName : ""; } }
        public string WorkGroup { get { lock (THREADLOCK) return _WorkGroup; } set { lock (THREADLOCK) _WorkGroup = value != null ? value : ""; } }
        /// <summary>
        /// Upper case, as the tree's workgroup nodes show it.
        /// </summary>
        public string WorkGroupView { get { return WorkGroup.ToUpper(); } }
        public string Comment { get { lock (THREADLOCK) return _Comment; } set { lock (THREADLOCK) _Comment = value != null ? value : ""; } }
        /// <summary>
        /// Always "".
        /// </summary>
        public string Connection { get { return ""; } }
        #endregion

        #region "Device type"
        /// <summary>
        /// The built-in types are the tags of the tree's type nodes: WORKSTATION, SERVER, GATEWAY,
        /// PRINTER and SCANNER.
        /// </summary>
        public string DeviceType { get { lock (THREADLOCK) return _DeviceType; } set { lock (THREADLOCK) _DeviceType = value != null ? value : ""; } }
        /// <summary>
        /// Compared after ToUpper, so a stored "server" counts as a server just as "SERVER" does.
        /// </summary>
        public bool IsWorkstation { get { return DeviceType.ToUpper() == "WORKSTATION"; } }
        public bool IsServer { get { return DeviceType.ToUpper() == "SERVER"; } }
        public bool IsGateway { get { return DeviceType.ToUpper() == "GATEWAY"; } }
        public bool IsPrinter { get { return DeviceType.ToUpper() == "PRINTER"; } }
        public bool IsScanner { get { return DeviceType.ToUpper() == "SCANNER"; } }
        /// <summary>
        /// Checks the types in a fixed order. It falls back to Other for "", for unknown tags and
        /// for user device types, whose DeviceType HostEditor sets to "".
        /// </summary>
        public DisplayDeviceTypes DisplayDeviceType
        {
            get
            {
                if (IsWorkstation) return DisplayDeviceTypes.Workstation;
                if (IsServer) return DisplayDeviceTypes.Server;
                if (IsGateway) return DisplayDeviceTypes.Gateway;
                if (IsPrinter) return DisplayDeviceTypes.Printer;
                if (IsScanner) return DisplayDeviceTypes.Scanner;
                return DisplayDeviceTypes.Other;
            }
        }
        /// <summary>
        /// The GUID of a WOLDeviceType, "" for none.
        /// </summary>
        public string UserDeviceType { get { lock (THREADLOCK) return _UserDeviceType; } set { lock (THREADLOCK) _UserDeviceType = value != null ? value : ""; } }
        /// <summary>
        /// True for any non-empty GUID, whether or not a matching WOLDeviceType exists.
        /// </summary>
        public bool IsUserDevice { get { return UserDeviceType != ""; } }
        public WOLDeviceType UserDeviceTypeObject { get { return WOLDeviceType.GetAllDeviceType(UserDeviceType); } }
        #endregion

        #region "Scan and state data"
        /// <summary>
        /// No setter; only SetData changes it.
        /// </summary>
        public string Manufacturer { get { lock (THREADLOCK) return _Manufacturer; } }
        public string Hardware { get { lock (THREADLOCK) return _Hardware; } set { lock (THREADLOCK) _Hardware = value != null ? value : ""; } }
        public string URL { get { lock (THREADLOCK) return _URL; } set { lock (THREADLOCK) _URL = value != null ? value : ""; } }
        public DateTime Added { get { lock (THREADLOCK) return _Added; } }
        public DateTime Updated { get { lock (THREADLOCK) return _Updated; } set { lock (THREADLOCK) _Updated = value; } }
        /// <summary>
        /// These state values have no setters. SetData fills LastOnline, LastOffline, LastPing and
        /// the time strings, and RegisterBoot is the only member here that sets Booting, LastBoot
        /// and BootTry.
        /// </summary>
        public DateTime LastOnline { get { lock (THREADLOCK) return _LastOnline; } }
        public DateTime LastOffline { get { lock (THREADLOCK) return _LastOffline; } }
        public DateTime LastPing { get { lock (THREADLOCK) return _LastPing; } }
        public string OnlineTime { get { lock (THREADLOCK) return _OnlineTime; } }
        public string OfflineTime { get { lock (THREADLOCK) return _OfflineTime; } }
        public bool DynamicIP { get { lock (THREADLOCK) return _DynamicIP; } set { lock (THREADLOCK) _DynamicIP = value; } }
        public bool NoPing { get { lock (THREADLOCK) return _NoPing; } set { lock (THREADLOCK) _NoPing = value; } }
        public bool IsSaved { get { lock (THREADLOCK) return _IsSaved; } set { lock (THREADLOCK) _IsSaved = value; } }
        public OnlineStatus Online { get { lock (THREADLOCK) return _Online; } }
        public bool Monitor { get { lock (THREADLOCK) return _Monitor; } }
        public bool Booting { get { lock (THREADLOCK) return _Booting; } }
        public bool BootError { get { lock (THREADLOCK) return _BootError; } set { lock (THREADLOCK) _BootError = value; } }
        public bool ShutdownError { get { lock (THREADLOCK) return _ShutdownError; } }
        public bool PingError { get { lock (THREADLOCK) return _PingError; } }
        public DateTime LastBoot { get { lock (THREADLOCK) return _LastBoot; } }
        /// <summary>
        /// The host's boot window in seconds; 0 for none.
        /// </summary>
        public int LastBootTime { get { lock (THREADLOCK) return _LastBootTime; } set { lock (THREADLOCK) _LastBootTime = value; } }
        public int BootTry { get { lock (THREADLOCK) return _BootTry; } }

        /// <summary>
        /// true starts a fresh boot at the first try, false counts one more try. Both set
        /// LastBoot to now and mark the host booting.
        /// </summary>
        public void RegisterBoot(bool fresh)
        {
            lock (THREADLOCK)
            {
                // Calling RegisterBoot(true) and then RegisterBoot(false) twice leaves BootTry at
                // 3.
                _BootTry = fresh ? 1 : _BootTry + 1;
                _LastBoot = DateTime.Now;
                _Booting = true;
            }
        }

        /// <summary>
        /// Whether a scan's report equals this host in the fields that a network scan updates:
        /// name, device type, hardware, URL, workgroup and the IP addresses in any order.
        /// </summary>
        public bool IsEqual(WOLHost h)
        {
            // Copies are sorted so the host's own lists keep their order; ["b","a"] and ["a","b"]
            // both join to "a,b" and compare equal.
            List<string> mine = new List<string>(IPAddresses);
            List<string> theirs = new List<string>(h.IPAddresses);
            mine.Sort();
            theirs.Sort();
            // MAC, ports, comment, folder and SecureOn are not compared, so two reports that
            // differ only there count as equal.
            return Name == h.Name && DeviceType == h.DeviceType && Hardware == h.Hardware && URL == h.URL &&
                WorkGroup == h.WorkGroup && String.Join(",", mine.ToArray()) == String.Join(",", theirs.ToArray());
        }
        #endregion

        #region "IObjectSerializable Functions"
        /// <summary>
        /// Writes format version 1; the SecureOn password is kept encrypted like the settings'.
        /// </summary>
        string IObjectSerializable.GetData()
        {
            IniFile settings = new IniFile();
            lock (THREADLOCK)
            {
                // Format version; SetData does not read this key.
                settings["V"] = "1";
                settings["GUID"] = _GUID;
                settings["Name"] = _Name;
                settings["MAC"] = _MAC;
                // An empty list is written as "", and SetData checks for that because splitting ""
                // would give a list holding one empty address.
                settings["IPs"] = String.Join(";", _IPAddresses.ToArray());
                settings["Port"] = _Port.ToString();
                settings["Gateway"] = _Gateway;
                settings["GatewayPort"] = _GatewayPort.ToString();
                // null is written as "" and read back as null, so nothing is encrypted when there
                // is no password.
                settings["SecureOn"] = _SecureOn == null ? "" : WOLApp.Crypter.Encrypt(_SecureOn);
                // Writes the linked folder's GUID when there is one, else the stored one. A host
                // that was loaded but not yet placed therefore keeps its folder across another
                // save.
                settings["FolderGUID"] = _Folder != null ? _Folder.GUID : _FolderGUID;
                settings["WorkGroup"] = _WorkGroup;
                settings["Comment"] = _Comment;
                settings["DeviceType"] = _DeviceType;
                settings["UserDeviceType"] = _UserDeviceType;
                settings["Manufacturer"] = _Manufacturer;
                settings["Hardware"] = _Hardware;
                settings["URL"] = _URL;
                // Dates use DateTime.ToString's default format and are read back by
                // Tools.TryParseDateTime.
                settings["Added"] = _Added.ToString();
                settings["Updated"] = _Updated.ToString();
                settings["LastOnline"] = _LastOnline.ToString();
                settings["LastOffline"] = _LastOffline.ToString();
                settings["LastPing"] = _LastPing.ToString();
                settings["OnlineTime"] = _OnlineTime;
                settings["OfflineTime"] = _OfflineTime;
                // Flags are written as "1" or "0"; SetData treats anything but "1" as false.
                settings["DynamicIP"] = _DynamicIP ? "1" : "0";
                settings["NoPing"] = _NoPing ? "1" : "0";
                settings["Monitor"] = _Monitor ? "1" : "0";
                settings["BootError"] = _BootError ? "1" : "0";
                settings["ShutdownError"] = _ShutdownError ? "1" : "0";
                settings["PingError"] = _PingError ? "1" : "0";
                settings["LastBootTime"] = _LastBootTime.ToString();
            }
            // A host has no child objects, hence the empty array.
            return ObjectSerializer.EncodeData(settings, new string[0]);
        }
        void IObjectSerializable.SetData(string data)
        {
            // Decodes the text into settings and child objects, then hands both to the IniFile
            // overload, which does the work.
            ObjectSerializer.DeserializedObject dobj = ObjectSerializer.DecodeData(data);
            ((IObjectSerializable)this).SetData(dobj.Settings, dobj.Objects);
        }
        void IObjectSerializable.SetData(ObjectSerializer.DeserializedObject dobj)
        {
            ((IObjectSerializable)this).SetData(dobj.Settings, dobj.Objects);
        }
        /// <summary>
        /// Holds the lock for the whole load, so no property getter runs in the middle of it.
        /// </summary>
        void IObjectSerializable.SetData(IniFile settings, string[] objects)
        {
            lock (THREADLOCK)
            {
                // The GUID is overwritten too, so HostEditor's Cancel brings back the same
                // identity it saved.
                _GUID = settings["GUID"];
                _Name = settings["Name"];
                _MAC = settings["MAC"];
                // Cleared and refilled in place, so a list reference taken from IPAddresses before
                // the call is still the host's list afterwards.
                _IPAddresses.Clear();
                if (settings["IPs"] != "") _IPAddresses.AddRange(settings["IPs"].Split(';'));
                Tools.TryParseInt(settings["Port"], out _Port);
                _Gateway = settings["Gateway"];
                Tools.TryParseInt(settings["GatewayPort"], out _GatewayPort);
                // The reverse of GetData: "" means no password, and anything else is decrypted
                // with WOLApp.Crypter.
                _SecureOn = settings["SecureOn"] == "" ? null : WOLApp.Crypter.Decrypt(settings["SecureOn"]);
                // Only the stored GUID is set. A Folder that is already linked stays, and
                // FolderGUID keeps reporting that folder's GUID.
                _FolderGUID = settings["FolderGUID"];
                _WorkGroup = settings["WorkGroup"];
                _Comment = settings["Comment"];
                _DeviceType = settings["DeviceType"];
                _UserDeviceType = settings["UserDeviceType"];
                _Manufacturer = settings["Manufacturer"];
                _Hardware = settings["Hardware"];
                _URL = settings["URL"];
                Tools.TryParseDateTime(settings["Added"], out _Added);
                Tools.TryParseDateTime(settings["Updated"], out _Updated);
                Tools.TryParseDateTime(settings["LastOnline"], out _LastOnline);
                Tools.TryParseDateTime(settings["LastOffline"], out _LastOffline);
                Tools.TryParseDateTime(settings["LastPing"], out _LastPing);
                _OnlineTime = settings["OnlineTime"];
                _OfflineTime = settings["OfflineTime"];
                _DynamicIP = settings["DynamicIP"] == "1";
                _NoPing = settings["NoPing"] == "1";
                _Monitor = settings["Monitor"] == "1";
                _BootError = settings["BootError"] == "1";
                _ShutdownError = settings["ShutdownError"] == "1";
                _PingError = settings["PingError"] == "1";
                Tools.TryParseInt(settings["LastBootTime"], out _LastBootTime);
            }
        }
        #endregion
    }
}
