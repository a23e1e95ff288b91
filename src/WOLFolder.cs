/*
 * Keeps a tree of folders, each holding hosts, subfolders and its own device type definitions, and
 * serializes a folder with everything beneath it. Lookups and filters walk the tree depth first,
 * checking a folder's own hosts before descending into its subfolders in list order. The workspace
 * is stored on the root folder and reached from any folder through RootFolder. Adding hosts or
 * folders searches the whole tree from the root, so a MAC or GUID already present anywhere is
 * skipped. GetData writes hosts, subfolders and device types as tagged records, encrypted one by
 * one when a password is set, and SetData rebuilds them, keeping "T:" records so they are written
 * back.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace WOL
{
    public class WOLFolder : IObjectSerializable, IWOLTObject
    { 
        #region "Enums"
        /// <summary>
        /// Selects whether GetFolder compares an id against folder GUIDs or folder names.
        /// </summary>
        public enum FolderIDTypes
        {
            GUID,
            Name
        }
        #endregion

        #region "Declares"
        /// <summary>
        /// A new folder gets a fresh GUID; the two-argument constructor and SetData can replace it.
        /// </summary>
        private string _GUID = Guid.NewGuid().ToString();
        private string _Name = "";
        private List<WOLFolder> _Folders = new List<WOLFolder>();
        private List<WOLHost> _Hosts = new List<WOLHost>();
        private WOLFolder _ParentFolder = null;
        private WOLWorkspace _Workspace = null;
        /// <summary>
        /// Each folder has its own lock. The recursive walks take a child's lock while still
        /// holding the parent's, always in parent-to-child order.
        /// </summary>
        private object THREADLOCK = new object();
        /// <summary>
        /// Holds serialized records beginning with "T:" from SetData, so GetData can write them
        /// back unchanged.
        /// </summary>
        private List<string> _UnknownData = new List<string>();
        /// <summary>
        /// Null means no encryption. A non-null value makes GetData encrypt every record and is
        /// stored in the settings for SetData to use when decrypting.
        /// </summary>
        private string _Password = null;
        /// <summary>
        /// Device type definitions stored with this folder. GetDeviceType searches only this list,
        /// not parents or subfolders.
        /// </summary>
        private List<WOLDeviceType> _DeviceTypes = new List<WOLDeviceType>();
        #endregion

        #region "New / User Functions"
        public WOLFolder()
        {

        }
        /// <summary>
        /// A null guid keeps the generated GUID.
        /// </summary>
        public WOLFolder(string guid, string name)
        {
            if (guid != null) _GUID = guid;
            _Name = name;
        }

        /// <summary>
        /// Gathers the distinct non-empty UserDeviceType values of hosts in this folder and all
        /// subfolders. GetData looks each one up through GetDeviceType, which matches on GUID.
        /// </summary>
        public List<string> UsedTypes
        { 
            get
            {
                List<string> types = new List<string>();

                foreach (WOLHost h in GetHostsRecursive())
                {
                    if (h.UserDeviceType != "")
                    {
                        if (!types.Contains(h.UserDeviceType))
                        {
                            types.Add(h.UserDeviceType);
                        }
                    }
                }

                return types;
            }
        }
        /// <summary>
        /// The lock covers only reading the list reference, so callers that change the returned
        /// list do so outside it. The same holds for Folders and Hosts below.
        /// </summary>
        public List<WOLDeviceType> DeviceTypes
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _DeviceTypes;
                }
            }
        }

        public string Password
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _Password;
                }
            }
            set
            {
                lock (THREADLOCK)
                {
                    _Password = value;
                }
            }
        }

        public string Connection
        {
            get { return ""; }
        }

        /// <summary>
        /// A folder that is not attached to any workspace counts as local.
        /// </summary>
        public bool IsRemote
        {
            get 
            {
                if (Workspace != null)
                {
                    return Workspace.IsRemote;
                }
 
                return false;
            }
        }
        /// <summary>
        /// Follows ParentFolder links up to the folder that has no parent, so a detached folder is
        /// its own root. A folder set as its own parent reads as having none and ends the walk
        /// there.
        /// </summary>
        public WOLFolder RootFolder
        { 
            get 
            {
                if (this.ParentFolder == null)
                {
                    return this;
                }

                return ParentFolder.RootFolder;
            }
        }
        public WOLFolder ParentFolder
        {
            get
            {
                lock (THREADLOCK)
                {
                    // Reporting a self-reference as no parent stops RootFolder and FullFolderName
                    // from looping on it.
                    if (this._ParentFolder != this)
                    {
                        return _ParentFolder;
                    }
                }
                
                return null;
            }
            set
            {
                lock (THREADLOCK)
                {
                    _ParentFolder = value;
                }
            }
        }
        public string GUID
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _GUID;
                }
            }
        }
        public string Name 
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _Name;
                }
            }
            set
            {
                lock (THREADLOCK)
                {
                    _Name = value;
                }
            }
        }
        public List<WOLFolder> Folders
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _Folders;
                }
            }
        }
        public List<WOLHost> Hosts
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _Hosts;
                }
            }
        }
        /// <summary>
        /// Only the root's field is used. A subfolder's own _Workspace is ignored while it has a
        /// parent and is seen again only after the subfolder is detached.
        /// </summary>
        public WOLWorkspace Workspace
        {
            get
            {
                if (this.RootFolder == this)
                {
                    lock (THREADLOCK)
                    {
                        return _Workspace;
                    }
                }
                else if (this.RootFolder != null)
                {
                    return this.RootFolder.Workspace;
                }
                else
                {
                    lock (THREADLOCK)
                    {
                        return _Workspace;
                    }
                }
            }
            set
            {
                lock (THREADLOCK)
                {
                    _Workspace = value;
                } 
            }
        }
        /// <summary>
        /// Builds the path from this folder up to the root, without the root's own name, and joins
        /// it with backslashes. Trace for root &gt; A &gt; B read on B: it collects "B" then "A"
        /// and reverses them to "A\B". The root itself yields the localized NoFolder text in
        /// parentheses.
        /// </summary>
        public string FullFolderName
        {
            get 
            {
                List<string> names = new List<string>();
                WOLFolder current = this;

                while (true)
                {
                    if (current == null) break;
                    if (current.ParentFolder == null) break;
                    
                    
                    names.Add(current.Name);
                    current = current.ParentFolder;

                }

                names.Reverse();

                string res = String.Join("\\", names.ToArray());

                if (res == "")
                {
                    res = "(" + Language.GetString("NoFolder") + ")";
                }

                return res;
            }
        }

        /// <summary>
        /// Depth-first search starting with this folder, comparing case-insensitively by
        /// upper-casing both sides. The first match in pre-order wins, so with duplicate names the
        /// folder found first on that walk is returned. Returns null when nothing matches.
        /// </summary>
        public WOLFolder GetFolder(string id, FolderIDTypes type)
        {
            switch (type)
            {
                case FolderIDTypes.GUID:
                    if (id.ToUpper() == this.GUID.ToUpper())
                    {
                        return this;
                    }
                    break;
                case FolderIDTypes.Name:
                    if (id.ToUpper() == this.Name.ToUpper())
                    {
                        return this;
                    }
                    break;
            }
            lock (THREADLOCK)
            {
                foreach (WOLFolder f in _Folders)
                {
                    WOLFolder res = f.GetFolder(id, type);
                    if (res != null)
                    {
                        return res;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Checks this folder's own hosts before its subfolders and returns the first match. GUID,
        /// Name and MAC are compared case-insensitively, while IP is an exact membership test on
        /// IPAddresses.
        /// </summary>
        public WOLHost GetHost(string id, WOLHost.HostIDTypes type)
        {
            lock (THREADLOCK)
            {
                string up = id.ToUpper();

                foreach (WOLHost h in _Hosts)
                {
                    switch (type)
                    {
                        case WOLHost.HostIDTypes.GUID:
                            if (h.GUID.ToUpper() == up)
                            {
                                return h;
                            }
                            break;
                        case WOLHost.HostIDTypes.Name:
                            if (h.Name.ToUpper() == up)
                            {
                                return h;
                            }
                            break;
                        case WOLHost.HostIDTypes.MAC:
                            if (h.MAC.ToUpper() == up)
                            {
                                return h;
                            }
                            break;
                        case WOLHost.HostIDTypes.IP:
                            if (h.IPAddresses.Contains(id))
                            {
                                return h;
                            }
                            break;
                    }
                }

                foreach (WOLFolder f in _Folders)
                {
                    // Recursion passes the id as given, so an IP is compared exactly at every level.
                    WOLHost h = f.GetHost(id, type);
                    if (h != null)
                    {
                        return h;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Chooses the id kind from the RX validators and returns null when none accepts the id.
        /// When several accept it, MAC is tried before IP and IP before name, and only the chosen
        /// kind is searched.
        /// </summary>
        public WOLHost GetHost(string id)
        {
            bool ip = RX.IsValidIP(id);
            bool mac = RX.IsValidMAC(id);
            bool hname = RX.IsValidHostName(id);

            if (!ip && !mac && !hname)
            {
                return null;
            }
            else
            {
                WOLHost.HostIDTypes t;
                if (mac)
                {
                    t = WOLHost.HostIDTypes.MAC;
                }
                else if (ip)
                {
                    t = WOLHost.HostIDTypes.IP;
                }
                else
                {
                    t = WOLHost.HostIDTypes.Name;
                }

                return GetHost(id, t);
            }
        }

        /// <summary>
        /// Collects every match in the subtree rather than the first. Only IP and Name are handled,
        /// so any other type yields an empty array.
        /// </summary>
        public WOLHost[] GetHosts(string id, WOLHost.HostIDTypes type)
        {
            lock (THREADLOCK)
            {
                List<WOLHost> res = new List<WOLHost>();
                string up = id.ToUpper();

                foreach (WOLHost h in _Hosts)
                {
                    switch (type)
                    {
                        
                        case WOLHost.HostIDTypes.IP:
                            if (h.IPAddresses.Contains(id))
                            {
                                res.Add(h);
                            }
                            break;
                        case WOLHost.HostIDTypes.Name:
                            if (h.Name.ToUpper() == up)
                            {
                                res.Add(h);
                            }
                            break;

                    }
                }

                foreach (WOLFolder f in _Folders)
                {
                    res.AddRange(f.GetHosts(id, type));
                }

                return res.ToArray();
            }
        }

        /// <summary>
        /// Linear search of this folder's own list by exact, case-sensitive GUID; returns null when
        /// the GUID is absent.
        /// </summary>
        public WOLDeviceType GetDeviceType(string guid)
        {
            foreach(WOLDeviceType t in DeviceTypes)
            {
                if (t.GUID == guid)
                {
                    return t;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the distinct non-empty work group names in upper case, this folder's own first
        /// and then each subfolder's in order. Subfolders return upper-cased names too, so the
        /// Contains check removes duplicates across levels.
        /// </summary>
        public string[] GetWorkGroups()
        {
            lock (THREADLOCK)
            {
                List<string> res = new List<string>();

                foreach (WOLHost h in _Hosts)
                {
                    if (h.WorkGroup != "")
                    {
                        string wg = h.WorkGroup.ToUpper();
                        if (!res.Contains(wg))
                        {
                            res.Add(wg);
                        }
                    }
                }

                foreach (WOLFolder f in _Folders)
                {
                    string[] others = f.GetWorkGroups();

                    foreach (string other in others)
                    {
                        if (!res.Contains(other))
                        {
                            res.Add(other);
                        }
                    }
                }

                return res.ToArray();
            }
        }

        /// <summary>
        /// Returns every address of every host in the subtree; an address shared by two hosts
        /// appears twice.
        /// </summary>
        public string[] GetIPs()
        {
            lock (THREADLOCK)
            {
                List<string> res = new List<string>();

                foreach (WOLHost h in _Hosts)
                {
                    res.AddRange(h.IPAddresses);
                }

                foreach (WOLFolder f in _Folders)
                {
                    res.AddRange(f.GetIPs());
                }

                return res.ToArray();
            }
        }

        /// <summary>
        /// Compares each host's upper-cased work group with workGroup as given, so only an
        /// upper-case argument, such as one returned by GetWorkGroups, can match.
        /// </summary>
        public WOLHost[] GetHostsByWorkgroup(string workGroup)
        {
            lock (THREADLOCK)
            {
                List<WOLHost> res = new List<WOLHost>();

                foreach (WOLHost h in _Hosts)
                {
                    if (h.WorkGroup.ToUpper() == workGroup)
                    {
                        res.Add(h);
                    }
                }

                foreach (WOLFolder f in _Folders)
                {
                    res.AddRange(f.GetHostsByWorkgroup(workGroup));
                }

                return res.ToArray();
            }
        }

        /// <summary>
        /// Collects the hosts in the subtree whose Online value equals status, this folder's own
        /// first.
        /// </summary>
        public WOLHost[] GetHostsByStatus(WOLHost.OnlineStatus status)
        {
            lock (THREADLOCK)
            {
                List<WOLHost> res = new List<WOLHost>();

                foreach (WOLHost h in _Hosts)
                {
                    if (h.Online == status)
                    {
                        res.Add(h);
                    }
                }

                foreach (WOLFolder f in _Folders)
                {
                    res.AddRange(f.GetHostsByStatus(status));
                }

                return res.ToArray();
            }
        }

        /// <summary>
        /// Each error kind reads one host flag: Boot reads BootError, Halt reads ShutdownError and
        /// Ping reads PingError.
        /// </summary>
        public WOLHost[] GetHostsByError(WOLHost.ErrorType type)
        {
            lock (THREADLOCK)
            {
                List<WOLHost> res = new List<WOLHost>();

                foreach (WOLHost h in _Hosts)
                {
                    switch (type)
                    {
                        case WOLHost.ErrorType.Boot:
                            if (h.BootError)
                            {
                                res.Add(h);
                            }
                            break;
                        case WOLHost.ErrorType.Halt:
                            if (h.ShutdownError)
                            {
                                res.Add(h);
                            }
                            break;
                        case WOLHost.ErrorType.Ping:
                            if (h.PingError)
                            {
                                res.Add(h);
                            }
                            break;
                    }
                }

                foreach (WOLFolder f in _Folders)
                {
                    res.AddRange(f.GetHostsByError(type));
                }

                return res.ToArray();
            }
        }

        /// <summary>
        /// Flattens the subtree into this folder's hosts followed by each subfolder's hosts in
        /// pre-order. The result is a new array, so callers can iterate it while the lists change.
        /// </summary>
        public WOLHost[] GetHostsRecursive()
        {
            lock (THREADLOCK)
            {
                List<WOLHost> res = new List<WOLHost>();

                res.AddRange(_Hosts);

                foreach (WOLFolder f in _Folders)
                {
                    res.AddRange(f.GetHostsRecursive());
                }

                return res.ToArray();
            }
        }

        /// <summary>
        /// With recursive false only this folder's own hosts are filtered. The server, scanner,
        /// printer and gateway getters below follow the same pattern with their own flag.
        /// </summary>
        public WOLHost[] GetWorkstations(bool recursive)
        {
            WOLHost[] hosts = recursive ? GetHostsRecursive() : Hosts.ToArray();
            List<WOLHost> res = new List<WOLHost>();
            foreach (WOLHost h in hosts)
            {
                if (h.IsWorkstation)
                {
                    res.Add(h);
                }
            }

            return res.ToArray();
        }

        public WOLHost[] GetServers(bool recursive)
        {
            WOLHost[] hosts = recursive ? GetHostsRecursive() : Hosts.ToArray();
            List<WOLHost> res = new List<WOLHost>();
            foreach (WOLHost h in hosts)
            {
                if (h.IsServer)
                {
                    res.Add(h);
                }
            }

            return res.ToArray();
        }

        public WOLHost[] GetScanners(bool recursive)
        {
            WOLHost[] hosts = recursive ? GetHostsRecursive() : Hosts.ToArray();
            List<WOLHost> res = new List<WOLHost>();
            foreach (WOLHost h in hosts)
            {
                if (h.IsScanner)
                {
                    res.Add(h);
                }
            }

            return res.ToArray();
        }

        public WOLHost[] GetPrinters(bool recursive)
        {
            WOLHost[] hosts = recursive ? GetHostsRecursive() : Hosts.ToArray();
            List<WOLHost> res = new List<WOLHost>();
            foreach (WOLHost h in hosts)
            {
                if (h.IsPrinter)
                {
                    res.Add(h);
                }
            }

            return res.ToArray();
        }

        public WOLHost[] GetGateways(bool recursive)
        {
            WOLHost[] hosts = recursive ? GetHostsRecursive() : Hosts.ToArray();
            List<WOLHost> res = new List<WOLHost>();
            foreach (WOLHost h in hosts)
            {
                if (h.IsGateway)
                {
                    res.Add(h);
                }
            }

            return res.ToArray();
        }

        /// <summary>
        /// The remainder: a host counted by any of the getters above, or flagged as a user device,
        /// is left out.
        /// </summary>
        public WOLHost[] GetOthers(bool recursive)
        {
            WOLHost[] hosts = recursive ? GetHostsRecursive() : Hosts.ToArray();
            List<WOLHost> res = new List<WOLHost>();
            foreach (WOLHost h in hosts)
            {
                if (!h.IsPrinter && !h.IsScanner && !h.IsServer && !h.IsWorkstation && !h.IsGateway && !h.IsUserDevice)
                {
                    res.Add(h);
                }
            }

            return res.ToArray();
        }

        /// <summary>
        /// Matches UserDeviceType against guid exactly. Recursion asks each subfolder directly, so
        /// the result lists this folder's hosts first and then each subfolder's subtree.
        /// </summary>
        public WOLHost[] GetUserDeviceType(string guid, bool recursive)
        {
            List<WOLHost> res = new List<WOLHost>();
            foreach (WOLHost h in Hosts.ToArray())
            {
                if (h.UserDeviceType == guid)
                {
                    res.Add(h);
                }
            }

            if (recursive)
            {
                foreach (WOLFolder f in Folders.ToArray())
                {
                    res.AddRange(f.GetUserDeviceType(guid, true));
                }
            }


            return res.ToArray();
        }

        /// <summary>
        /// Detaches this folder from its parent, keeping its own hosts and subfolders attached to
        /// it. A root folder is left as it is.
        /// </summary>
        public void Remove()
        {
            if (this.ParentFolder != null)
            {
                this.ParentFolder.RemoveFolder(this);
            }
        }

        /// <summary>
        /// Wraps the host in a one-item list so the same path as RemoveHosts is used; AddHost,
        /// RemoveFolder and AddFolder wrap their arguments the same way.
        /// </summary>
        public void RemoveHost(WOLHost h)
        {
            List<WOLHost> hsts = new List<WOLHost>();
            hsts.Add(h);
            this.RemoveHosts(hsts);
        }

        /// <summary>
        /// Only hosts in this folder's own list are removed; a host that lives in a subfolder is
        /// skipped. Each removed host has its Folder cleared.
        /// </summary>
        public void RemoveHosts(List<WOLHost> hosts)
        {
            lock (THREADLOCK)
            {
                foreach (WOLHost h in hosts)
                {
                    if (!_Hosts.Contains(h)) continue;

                    _Hosts.Remove(h);
                    h.Folder = null;
                }
            }
        }

        public void RemoveFolder(WOLFolder f)
        {
            List<WOLFolder> fldrs = new List<WOLFolder>();
            fldrs.Add(f);
            this.RemoveFolders(fldrs);
        }

        /// <summary>
        /// Only direct children are removed, and each one's ParentFolder is cleared so it becomes
        /// the root of its own subtree.
        /// </summary>
        public void RemoveFolders(List<WOLFolder> folders)
        {
            lock (THREADLOCK)
            {
                foreach (WOLFolder f in folders)
                {
                    if (!_Folders.Contains(f)) continue;

                    _Folders.Remove(f);
                    f.ParentFolder = null;
                }
            }
        }

        public void AddHost(WOLHost h)
        {
            List<WOLHost> hsts = new List<WOLHost>();
            hsts.Add(h);
            this.AddHosts(hsts);
        }

        /// <summary>
        /// A host whose MAC is already anywhere in the tree, found case-insensitively from the
        /// root, is skipped without notice, including a host already in this folder. The duplicate
        /// check and the add take the lock separately, and the host's Folder is set before it joins
        /// the list.
        /// </summary>
        public void AddHosts(List<WOLHost> hosts)
        {
            foreach (WOLHost h in hosts)
            {
                if (RootFolder == null)
                {
                    if (GetHost(h.MAC, WOLHost.HostIDTypes.MAC) != null) continue;
                }
                else
                {
                    if (RootFolder.GetHost(h.MAC, WOLHost.HostIDTypes.MAC) != null) continue;
                }

                h.Folder = this;
                lock (THREADLOCK)
                {
                    _Hosts.Add(h);
                }
            }
        }

        public void AddFolder(WOLFolder f)
        {
            List<WOLFolder> fldrs = new List<WOLFolder>();
            fldrs.Add(f);
            this.AddFolders(fldrs);
        }

        /// <summary>
        /// A folder whose GUID is already in the tree is skipped. Since this folder and its
        /// ancestors are all in the tree, none of them can be added beneath it.
        /// </summary>
        public void AddFolders(List<WOLFolder> folders)
        {
            foreach (WOLFolder f in folders)
            {
                if (RootFolder == null)
                {
                    if (GetFolder(f.GUID, FolderIDTypes.GUID) != null) continue;
                }
                else
                {
                    if (RootFolder.GetFolder(f.GUID, FolderIDTypes.GUID) != null) continue;
                }

                f.ParentFolder = this;
                lock (THREADLOCK)
                {
                    _Folders.Add(f);
                }
            }
        }
        #endregion
        #region "IObjectSerializable Functions"
        /// <summary>
        /// Settings carry version "1", which SetData reads back. Records tagged H, F and D are
        /// written in that order, followed by the preserved "T:" records.
        /// </summary>
        string IObjectSerializable.GetData()
        {
            IniFile settings = new IniFile();
            settings.Password = this.Password;
            settings["V"] = "1";
            settings["GUID"] = _GUID;
            settings["Name"] = _Name;

            // Device types used by hosts but missing from DeviceTypes are looked up by
            // WOLDeviceType.GetAllDeviceType (a subfolder's hosts may use the workspace's types) and
            // saved too, so the file carries every type its hosts refer to. The DeviceTypes list
            // itself is not changed.
            List<WOLDeviceType> dt = new List<WOLDeviceType>();
            dt.AddRange(_DeviceTypes);

            foreach (string n in this.UsedTypes)
            {
                if (this.GetDeviceType(n) == null)
                {
                    dt.Add(WOLDeviceType.GetAllDeviceType(n));
                }
            }

            List<string> all = new List<string>();
            all.AddRange(ObjectSerializer.EncodeObjects(_Hosts.ToArray(), "H"));
            all.AddRange(ObjectSerializer.EncodeObjects(_Folders.ToArray(), "F"));
            all.AddRange(ObjectSerializer.EncodeObjects(dt.ToArray(), "D"));
            all.AddRange(_UnknownData);

            // With a password, each record is encrypted separately, the preserved ones included,
            // matching the per-record decryption in SetData.
            if (this.Password != null)
            {
                for (int i = 0; i < all.Count; i++)
                {
                    all[i] = new RijndaelCrypter2(this.Password).Encrypt(all[i]);
                }
            }

            return ObjectSerializer.EncodeData(settings, all.ToArray());
        }

        /// <summary>
        /// Parses the raw string and continues in the overload that takes settings and records. The
        /// overload taking a DeserializedObject does the same for data that is already decoded.
        /// </summary>
        void IObjectSerializable.SetData(string data)
        {
            ObjectSerializer.DeserializedObject dobj = ObjectSerializer.DecodeData(data);

            ((IObjectSerializable)this).SetData(dobj.Settings, dobj.Objects);
        }
        void IObjectSerializable.SetData(ObjectSerializer.DeserializedObject dobj)
        {
            ((IObjectSerializable)this).SetData(dobj.Settings, dobj.Objects);
        }

        void IObjectSerializable.SetData(IniFile settings, string[] objects)
        { 
            // The password comes from the settings and must be known before any record is
            // decrypted. With a null password the records are used as read.
            this.Password = settings.Password;

            if (this.Password != null)
            {
                RijndaelCrypter2 c = new RijndaelCrypter2(this.Password);

                for (int i = 0; i < objects.Length; i++)
                {
                    objects[i] = c.Decrypt(objects[i]);
                }
            }

            // A missing or non-numeric V parses to 0 and loads the same way as version 1.
            int ver = 0;

            Tools.TryParseInt(settings["V"], out ver);

            // A newer format makes the program ask the user. Cancel aborts the load with an
            // exception, OK continues but marks the workspace read-only, and with no workspace
            // reachable the load fails anyway.
            if (ver > 1)
            {
                // Can't open file
                if (System.Windows.Forms.MessageBox.Show(
                    Language.GetString("T_VersionCheck"), Language.GetString("H_VersionCheck"),
                    System.Windows.Forms.MessageBoxButtons.OKCancel,
                    System.Windows.Forms.MessageBoxIcon.Asterisk,
                    System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Cancel)
                {
                    throw new Exception("Update required");
                }
                else
                {
                    if (this.Workspace != null)
                    {
                        this.Workspace.ReadOnly = true;
                    }
                    else
                    {
                        throw new Exception("ReadOnly flag not available");
                    }
                }
            }

            _GUID = settings["GUID"];
            _Name = settings["Name"];

            // Existing hosts, folders and device types are replaced, not merged.
            this.Hosts.Clear();
            ObjectSerializer.DeserializedObject[] hsts = ObjectSerializer.DecodeObjects(objects, "H");
            for (int i = 0; i < hsts.Length; i++)
            {
                ObjectSerializer.DeserializedObject ho = hsts[i];
                WOLHost h = new WOLHost();
                ((IObjectSerializable)h).SetData(ho.Settings, ho.Objects);
                // In a remote workspace each host is placed in the folder named by its FolderGUID,
                // searched from the workspace root. That search sees only folders already loaded,
                // and an unknown GUID falls back to this folder. Either way the host is added to
                // this folder's own Hosts list.
                if (this.Workspace != null)
                {
                    if (this.Workspace.IsRemote)
                    {
                        h.Folder = this.Workspace.RootFolder.GetFolder(h.FolderGUID, FolderIDTypes.GUID);
                    }
                }
                if (h.Folder == null)
                {
                    h.Folder = this;
                }
                this.Hosts.Add(h);
            }

            this.Folders.Clear();
            ObjectSerializer.DeserializedObject[] fldrs = ObjectSerializer.DecodeObjects(objects, "F");
            for (int i = 0; i < fldrs.Length; i++)
            {
                ObjectSerializer.DeserializedObject fo = fldrs[i];
                // The child is parsed before it is attached, so during its own SetData it is its
                // own root and sees only its own unset Workspace.
                WOLFolder f = new WOLFolder();
                ((IObjectSerializable)f).SetData(fo.Settings, fo.Objects);
                // Attaching after parsing makes the child's Workspace, RootFolder and
                // FullFolderName resolve through this folder from now on.
                f.ParentFolder = this;
                this.Folders.Add(f);
            }

            this.DeviceTypes.Clear();
            ObjectSerializer.DeserializedObject[] types = ObjectSerializer.DecodeObjects(objects, "D");
            for (int i = 0; i < types.Length; i++)
            {
                ObjectSerializer.DeserializedObject to = types[i];
                WOLDeviceType dt = new WOLDeviceType();
                ((IObjectSerializable)dt).SetData(to.Settings, to.Objects);
                this.DeviceTypes.Add(dt);
            }

            // Only records beginning with "T:" are kept for GetData to write back; anything else
            // not read above is dropped.
            _UnknownData.Clear();
            foreach (string o in objects)
            {
                if (o.StartsWith("T:"))
                {
                    _UnknownData.Add(o);
                }
            }
        }
        #endregion
    }
}
