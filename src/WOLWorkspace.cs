/*
 * Keeps a set of saved hosts in a folder tree under RootFolder and a separate NetworkFolder of
 * hosts found on the network. The tree is loaded from a file through ObjectSerializer in the
 * constructor and written back by Save, and Recover can restore the file's bytes as they were at
 * load. SearchNetwork merges the results of WOL.FindHosts into NetworkFolder. FindHostUpdates then
 * matches found hosts to saved ones by MAC and copies changed fields into the saved hosts, asking
 * the user first if settings call for it, while SaveNewHosts files unknown hosts into folders.
 * Boot either wakes a host once or starts a background thread that retries until the host is
 * online. Scan threads, boot threads and the window's thread share this state through THREADLOCK,
 * and the On* methods raise the workspace events, most of them suppressed for remote workspaces.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Runtime.CompilerServices;

namespace WOL
{
    public class WOLWorkspace
    {
        /// <summary>
        /// Raw bytes of the file as read at load; Recover writes them back, and assigning FileName
        /// drops them.
        /// </summary>
        private byte[] _OriginalData = null;
        /// <summary>
        /// Set after the first successful Save of this session; together with _OriginalData it
        /// makes CanRecover true.
        /// </summary>
        private bool _ChangesSaved = false;
        private bool _Closing = false;
        private string _FileName = "";
        private bool _Saved = false;//Default upon processing of a new file
        private bool _ReadOnly = false;
        private readonly WOLFolder _RootFolder = new WOLFolder();
        private readonly WOLFolder _NetworkFolder = new WOLFolder();
        private bool _IsRemote = false;
        /// <summary>
        /// Guards the private fields that the window's thread, scan threads and boot threads all
        /// read and write.
        /// </summary>
        private readonly object THREADLOCK = new object();
        private Thread _OnlineStatusThread = null;
        private readonly List<Thread> _PingThreads = new List<Thread>();
        private readonly List<WOLHost> _PingHosts = new List<WOLHost>();
        private Thread _HardwareThread = null;
        /// <summary>
        /// True for the whole run of SearchNetwork, from the check-and-set under the lock until its
        /// last step.
        /// </summary>
        private bool _ScanningNetwork = false;
        private Thread _NetworkThread = null;
        /// <summary>
        /// Set by WOL_NetworkHostFound when it adds a host and cleared when a scan starts, so such
        /// an addition forces a NetworkHostsChanged at the end of that scan.
        /// </summary>
        private bool _NewHosts = false;
        /// <summary>
        /// Hands each monitored boot thread its host: Boot stores the host under the new thread's
        /// managed ID and BootThread takes it out again as its first step.
        /// </summary>
        private Dictionary<int, WOLHost> _WakeThreadHosts = new Dictionary<int, WOLHost>();

        #region Events Declarations
        public delegate void SavedStateChangedDelegate(WOLWorkspace ws);
        public delegate void CheckWorkGroupDelegate(string group);
        public delegate void WorkspaceCreatedDelegate(WOLWorkspace ws);
        public delegate void SavedHostsChangedDelegate();
        public delegate void NetworkHostsChangedDelegate();
        public delegate void NetworkHostChangedDelegate(WOLHost h);
        public delegate void BootedDelegate(WOLHost h);
        public delegate void HaltedDelegate(WOLHost h);
        public delegate void BootErrorDelegate(WOLHost h);
        public delegate void HaltErrorDelegate(WOLHost h);
        public delegate void OnlineStateChangedDelegate(WOLHost h);
        public delegate void OnlineStateSetDelegate(WOLHost h);
        public delegate void StartOnlineCheckDelegate(WOLWorkspace ws);
        public delegate void StopOnlineCheckDelegate(WOLWorkspace ws);
        public delegate void StartHardwareScanDelegate(WOLWorkspace ws);
        public delegate void StopHardwareScanDelegate(WOLWorkspace ws);
        public delegate void StartNetworkSearchDelegate(WOLWorkspace ws);
        public delegate void StopNetworkSearchDelegate(WOLWorkspace ws);
        #endregion
        #region Event Invocators
        private SavedStateChangedDelegate _SavedStateChangedEvent;
        private CheckWorkGroupDelegate _CheckWorkGroupEvent;
        /// <summary>
        /// Static, so a handler can subscribe before any workspace exists and is raised for every
        /// non-remote workspace that gets built.
        /// </summary>
        private static WorkspaceCreatedDelegate _WorkspaceCreatedEvent;
        private SavedHostsChangedDelegate _SavedHostsChangedEvent;
        private NetworkHostsChangedDelegate _NetworkHostsChangedEvent;
        private NetworkHostChangedDelegate _NetworkHostChangedEvent;
        private BootedDelegate _BootedEvent;
        private HaltedDelegate _HaltedEvent;
        private BootErrorDelegate _BootErrorEvent;
        private HaltErrorDelegate _HaltErrorEvent;
        private OnlineStateChangedDelegate _OnlineStateChangedEvent;
        private OnlineStateSetDelegate _OnlineStateSetEvent;
        private StartOnlineCheckDelegate _StartOnlineCheckEvent;
        private StopOnlineCheckDelegate _StopOnlineCheckEvent;
        private StartHardwareScanDelegate _StartHardwareScanEvent;
        private StopHardwareScanDelegate _StopHardwareScanEvent;
        private StartNetworkSearchDelegate _StartNetworkSearchEvent;
        private StopNetworkSearchDelegate _StopNetworkSearchEvent;
        #endregion
        #region Event Declarations

        public event SavedStateChangedDelegate SavedStateChanged
        {
            // Synchronized makes each add and remove hold the instance's monitor, so two threads
            // subscribing together do not lose a handler in the delegate combine.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _SavedStateChangedEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _SavedStateChangedEvent -= value; }
        }
        public event CheckWorkGroupDelegate CheckWorkGroup
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _CheckWorkGroupEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _CheckWorkGroupEvent -= value; }
        }
        /// <summary>
        /// On a static accessor, Synchronized locks on the type rather than on an instance.
        /// </summary>
        public static event WorkspaceCreatedDelegate WorkspaceCreated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _WorkspaceCreatedEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _WorkspaceCreatedEvent -= value; }
        }
        public event SavedHostsChangedDelegate SavedHostsChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _SavedHostsChangedEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _SavedHostsChangedEvent -= value; }
        }
        public event NetworkHostsChangedDelegate NetworkHostsChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _NetworkHostsChangedEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _NetworkHostsChangedEvent -= value; }
        }
        public event NetworkHostChangedDelegate NetworkHostChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _NetworkHostChangedEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _NetworkHostChangedEvent -= value; }
        }
        public event BootedDelegate Booted
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _BootedEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _BootedEvent -= value; }
        }
        public event HaltedDelegate Halted
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _HaltedEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _HaltedEvent -= value; }
        }
        public event BootErrorDelegate BootError
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _BootErrorEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _BootErrorEvent -= value; }
        }
        public event HaltErrorDelegate HaltError
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _HaltErrorEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _HaltErrorEvent -= value; }
        }
        public event OnlineStateChangedDelegate OnlineStateChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _OnlineStateChangedEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _OnlineStateChangedEvent -= value; }
        }
        public event OnlineStateSetDelegate OnlineStateSet
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _OnlineStateSetEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _OnlineStateSetEvent -= value; }
        }
        public event StartOnlineCheckDelegate StartOnlineCheck
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _StartOnlineCheckEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _StartOnlineCheckEvent -= value; }
        }
        public event StopOnlineCheckDelegate StopOnlineCheck
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _StopOnlineCheckEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _StopOnlineCheckEvent -= value; }
        }
        public event StartHardwareScanDelegate StartHardwareScan
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _StartHardwareScanEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _StartHardwareScanEvent -= value; }
        }
        public event StopHardwareScanDelegate StopHardwareScan
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _StopHardwareScanEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _StopHardwareScanEvent -= value; }
        }
        public event StartNetworkSearchDelegate StartNetworkSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _StartNetworkSearchEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _StartNetworkSearchEvent -= value; }
        }
        public event StopNetworkSearchDelegate StopNetworkSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _StopNetworkSearchEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _StopNetworkSearchEvent -= value; }
        }
        #endregion

        public WOLWorkspace()
            : this(false)
        {

        }
        public WOLWorkspace(bool isRemote)
            : this(isRemote, "")
        {

        }
        public WOLWorkspace(bool isRemote, string fileName)
            : this(isRemote, fileName, false)
        {

        }
        /// <summary>
        /// The other constructors chain here with an empty file name and false defaults.
        /// </summary>
        public WOLWorkspace(bool isRemote, string fileName, bool readOnly)
        {
            _FileName = fileName;
            _IsRemote = isRemote;
            _ReadOnly = readOnly;
            RootFolder.Name = "ROOT";
            RootFolder.Workspace = this;
            // Marks the new workspace as saved before any loading. When _Saved was false this
            // raises SavedStateChanged, which has no handlers yet, and because the value is true
            // the AutoSave branch of the setter does not run.
            Saved = true; //Default upon processing of a new file

            // With an empty name, or a name whose file does not exist, the workspace starts with
            // an empty root folder and no original bytes, so CanRecover stays false.
            if (fileName != "")
            {
                if (File.Exists(fileName))
                {
                    try
                    {
                        ObjectSerializer.DeserializedObject os = ObjectSerializer.Load(fileName);
                        // The file is read a second time as raw bytes, after deserializing, so
                        // Recover can later put back exactly what was on disk at load.
                        using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            _OriginalData = new byte[(int)fs.Length];
                            fs.Read(_OriginalData, 0, _OriginalData.Length);
                            fs.Close();
                        }
                        ((IObjectSerializable)RootFolder).SetData(os.Settings, os.Objects);
                    }
                    catch (Exception ex)
                    {
                        DEV.Debug(ex.ToString(), DEV.DebugLevel.Exceptions);
                        // A file that failed to load is marked read-only, so Save returns false
                        // and does not overwrite it with the empty tree.
                        _ReadOnly = true;
                        MessageBox.Show(ex.Message, "Fehler beim Öffnen der Datenbank", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                }
            }
            //Do all this here once the workspace is fully set up, so that event handlers can access the public workspace members
            OnWorkspaceCreated(this);
            // Lets the message loop handle anything queued while the workspace was loading or by
            // WorkspaceCreated handlers.
            Application.DoEvents();
        }

        #region Properties
        public bool Closing
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _Closing;
                }
            }
            // The flag is stored under the lock, but the cancel goes to WOL.CancelNetworkScan and
            // only when WOL.ScanningNetwork is set, not this workspace's own scan flag.
            set
            {
                lock (THREADLOCK)
                {
                    _Closing = value;
                }
                if (value)
                {
                    //Thread close
                    if (WOL.ScanningNetwork)
                    {
                        //Send the cancel message to the other thread
                        WOL.CancelNetworkScan = true;
                    }
                }
            }
        }
        public bool ReadOnly
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _ReadOnly;
                }
            }
            set
            {
                lock (THREADLOCK)
                {
                    _ReadOnly = value;
                }
            }
        }
        public bool Saved
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _Saved;
                }
            }
            // Remote workspaces ignore every assignment and keep their current value.
            set
            {
                if (IsRemote)
                {
                    // Always saved in remote mode
                    return;
                }
                // The change is detected under the lock, but the event is raised after the lock is
                // released, so a handler that hands work to another thread which reads these
                // properties does not wait on a lock held here.
                bool newState = false;
                lock (THREADLOCK)
                {
                    if (value != _Saved)
                    {
                        newState = true;
                    }
                    _Saved = value;
                }
                if (newState)
                {
                    OnSavedStateChanged(this);
                }
                // With AutoSave set to "1", marking the workspace unsaved saves at once. Example:
                // Saved goes true to false and SavedStateChanged fires; Save then succeeds, sets
                // Saved back to true and SavedStateChanged fires a second time. Save is not silent
                // here, so a failure can show a dialog.
                if (!Saved && WOLApp.INI["AutoSave"] == "1")
                {
                    Save();
                }
            }
        }
        public string FileName
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _FileName;
                }
            }
            // A new file name clears read-only and drops the original bytes, so Recover cannot
            // write the old file's contents into the new file.
            set
            {
                lock (THREADLOCK)
                {
                    _ReadOnly = false;
                    _OriginalData = null;
                    _FileName = value;
                }
            }
        }
        private bool NewHosts
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _NewHosts;
                }
            }
            set
            {
                lock (THREADLOCK)
                {
                    _NewHosts = value;
                }
            }
        }
        private bool ScanningNetwork
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _ScanningNetwork;
                }
            }
            set
            {
                lock (THREADLOCK)
                {
                    _ScanningNetwork = value;
                }
            }
        }
        private List<Thread> PingThreads
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _PingThreads;
                }
            }
        }
        private List<WOLHost> PingHosts
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _PingHosts;
                }
            }
        }
        public Thread OnlineStatusThread
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _OnlineStatusThread;
                }
            }
        }
        public Thread NetworkThread
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _NetworkThread;
                }
            }
        }
        public Thread HardwareThread
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _HardwareThread;
                }
            }
        }
        public bool IsRemote
        {
            // Read without the lock because _IsRemote is set only in the constructor.
            get { return _IsRemote; }
        }
        public WOLFolder RootFolder
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _RootFolder;
                }
            }
        }
        public WOLFolder NetworkFolder
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _NetworkFolder;
                }
            }
        }
        /// <summary>
        /// Example: open a file, change it and save, and this is true; after Recover it becomes
        /// false because Recover leaves the workspace read-only.
        /// </summary>
        public bool CanRecover
        {
            get
            {
                return _OriginalData != null && !ReadOnly && _ChangesSaved;
            }
        }
        #endregion
        #region Methods
        public bool Save()
        {
            return Save(false);
        }
        /// <summary>
        /// Returns true for remote workspaces without writing anything, and false when there is no
        /// file name or the workspace is read-only.
        /// </summary>
        public bool Save(bool silent)
        {
            if (IsRemote)
            {
                //Ignore saves in remote mode
                return true;
            }
            if (FileName == "" || ReadOnly)
            {
                return false;
            }
            lock (THREADLOCK)
            {
                // Repeats the write for as long as the user answers Retry; with silent set, the
                // first failure returns false with no dialog.
                while (true)
                {
                    try
                    {
                        ObjectSerializer.Save(_RootFolder, _FileName);
                        _ChangesSaved = true;
                        break;
                    }
                    catch (Exception ex)
                    {
                        DEV.Debug(ex.ToString(), DEV.DebugLevel.Exceptions);
                        // Set directly rather than through Saved, so no SavedStateChanged is
                        // raised from inside the lock.
                        _Saved = false;
                        if (!silent)
                        {
                            // The lock is let go while the question is open, so a save that fails
                            // on a boot thread does not hold up the window's thread.
                            DialogResult answer;
                            Monitor.Exit(THREADLOCK);
                            try
                            {
                                answer = MessageBox.Show(ex.ToString(), Language.GetString("ErrorSavingDatabase"), MessageBoxButtons.RetryCancel, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                            }
                            finally
                            {
                                // Re-entering before the lock block ends keeps the counts
                                // balanced, because leaving the lock statement calls Monitor.Exit
                                // once more; without this, that exit would throw
                                // SynchronizationLockException.
                                Monitor.Enter(THREADLOCK);
                            }
                            if (answer == DialogResult.Retry)
                            {
                                continue;
                            }
                        }
                        return false;
                    }
                }
            }
            // Assigned after the lock is released, so SavedStateChanged handlers run without
            // holding THREADLOCK.
            Saved = true;
            return true;
        }
        /// <summary>
        /// Puts the file back to its bytes at load and returns false when there are none or the
        /// write fails. Only the file changes; the RootFolder tree in memory is left as it is.
        /// </summary>
        public bool Recover()
        {
            lock (THREADLOCK)
            {
                if (_OriginalData == null)
                {
                    return false;
                }
                bool oldRO = _ReadOnly;
                try
                {
                    // The workspace stays read-only after a successful recovery, so a later Save
                    // cannot overwrite the restored file; only a failure restores the earlier
                    // flag.
                    _ReadOnly = true;
                    if (File.Exists(_FileName))
                    {
                        File.Delete(_FileName);
                    }
                    // The existing file is deleted first and then opened with CreateNew, which
                    // throws if a file appears at that path in between, sending control to the
                    // catch.
                    using (FileStream fs = new FileStream(_FileName, FileMode.CreateNew, FileAccess.Write, FileShare.Read))
                    {
                        fs.Write(_OriginalData, 0, _OriginalData.Length);
                        fs.Close();
                    }
                    // Set directly, so no SavedStateChanged is raised.
                    _Saved = true;
                    return true;
                }
                catch (Exception ex)
                {
                    DEV.Debug(ex.ToString(), DEV.DebugLevel.Exceptions);
                    _ReadOnly = oldRO;
                    return false;
                }
            }
        }
        #endregion

        private void OnSavedStateChanged(WOLWorkspace ws)
        {
            if (ws.IsRemote)
            {
                return;
            }
            if (_SavedStateChangedEvent != null)
            {
                _SavedStateChangedEvent(ws);
            }
        }
        /// <summary>
        /// Unlike the other raisers, this one has no remote check and fires for remote workspaces
        /// too.
        /// </summary>
        private void OnCheckWorkGroup(string group)
        {
            if (_CheckWorkGroupEvent != null)
            {
                _CheckWorkGroupEvent(group);
            }
        }
        private static void OnWorkspaceCreated(WOLWorkspace ws)
        {
            if (ws.IsRemote)
            {
                //Ignore remote workspace events
                return;
            }
            if (_WorkspaceCreatedEvent != null)
            {
                _WorkspaceCreatedEvent(ws);
            }
        }
        /// <summary>
        /// Marks the workspace unsaved before notifying handlers, which can trigger an AutoSave
        /// through the Saved setter.
        /// </summary>
        public void OnSavedHostsChanged()
        {
            if (IsRemote)
            {
                return;
            }
            Saved = false;
            if (_SavedHostsChangedEvent != null)
            {
                _SavedHostsChangedEvent();
            }
        }
        public void OnNetworkHostsChanged()
        {
            if (IsRemote)
            {
                //Ignore remote workspace events
                return;
            }
            if (_NetworkHostsChangedEvent != null)
            {
                _NetworkHostsChangedEvent();
            }
        }
        public void OnNetworkHostChanged(WOLHost h)
        {
            if (IsRemote)
            {
                return;
            }
            if (_NetworkHostChangedEvent != null)
            {
                _NetworkHostChangedEvent(h);
            }
        }
        public void OnBooted(WOLHost h)
        {
            if (IsRemote)
            {
                //Ignore remote workspace events
                return;
            }
            if (_BootedEvent != null)
            {
                _BootedEvent(h);
            }
        }
        public void OnHalted(WOLHost h)
        {
            if (IsRemote)
            {
                //Ignore remote workspace events
                return;
            }
            if (_HaltedEvent != null)
            {
                _HaltedEvent(h);
            }
        }
        public void OnBootError(WOLHost h)
        {
            if (IsRemote)
            {
                //Ignore remote workspace events
                return;
            }
            if (_BootErrorEvent != null)
            {
                _BootErrorEvent(h);
            }
        }
        public void OnHaltError(WOLHost h)
        {
            if (IsRemote)
            {
                //Ignore remote workspace events
                return;
            }
            if (_HaltErrorEvent != null)
            {
                _HaltErrorEvent(h);
            }
        }
        public void OnOnlineStateChanged(WOLHost h)
        {
            if (IsRemote)
            {
                //Ignore remote workspace events
                return;
            }
            if (_OnlineStateChangedEvent != null)
            {
                _OnlineStateChangedEvent(h);
            }
        }
        public void OnOnlineStateSet(WOLHost h)
        {
            if (IsRemote)
            {
                //Ignore remote workspace events
                return;
            }
            if (_OnlineStateSetEvent != null)
            {
                _OnlineStateSetEvent(h);
            }
        }
        public void OnStartOnlineCheck(WOLWorkspace ws)
        {
            if (IsRemote)
            {
                return;
            }
            if (_StartOnlineCheckEvent != null)
            {
                _StartOnlineCheckEvent(ws);
            }
        }
        public void OnStopOnlineCheck(WOLWorkspace ws)
        {
            if (IsRemote)
            {
                return;
            }
            if (_StopOnlineCheckEvent != null)
            {
                _StopOnlineCheckEvent(ws);
            }
        }
        public void OnStartHardwareScan(WOLWorkspace ws)
        {
            if (IsRemote)
            {
                return;
            }
            if (_StartHardwareScanEvent != null)
            {
                _StartHardwareScanEvent(ws);
            }
        }
        public void OnStopHardwareScan(WOLWorkspace ws)
        {
            if (IsRemote)
            {
                return;
            }
            if (_StopHardwareScanEvent != null)
            {
                _StopHardwareScanEvent(ws);
            }
        }
        public void OnStartNetworkSearch(WOLWorkspace ws)
        {
            if (IsRemote)
            {
                return;
            }
            if (_StartNetworkSearchEvent != null)
            {
                _StartNetworkSearchEvent(ws);
            }
        }
        public void OnStopNetworkSearch(WOLWorkspace ws)
        {
            if (IsRemote)
            {
                return;
            }
            if (_StopNetworkSearchEvent != null)
            {
                _StopNetworkSearchEvent(ws);
            }
        }

        /// <summary>
        /// Adds each host whose MAC is not yet in RootFolder and returns how many were added. A
        /// host goes into the folder whose GUID is stored under "Autosave_" plus its workgroup when
        /// the list setting is "1" (EnableList for automatic calls, UserEnableList otherwise); it
        /// goes into f when that setting is off, the key is empty or no folder has that GUID.
        /// Example: workgroup LAB with a matching folder GUID puts the host in that folder, and an
        /// unknown GUID puts it in f.
        /// </summary>
        public int SaveNewHosts(WOLFolder f, List<WOLHost> hosts, bool automatic)
        {
            bool UseWorkgroupList = (automatic ? WOLApp.INI["EnableList"] : WOLApp.INI["UserEnableList"]) == "1";
            int AddedHosts = 0;
            foreach (WOLHost h in hosts)
            {
                if (RootFolder.GetHost(h.MAC, WOLHost.HostIDTypes.MAC) == null)
                {
                    WOLFolder FTarget = null;
                    if (UseWorkgroupList)
                    {
                        if (WOLApp.INI[ "Autosave_" + h.WorkGroup ] != "" )
                        {
                            FTarget = RootFolder.GetFolder(WOLApp.INI["Autosave_" + h.WorkGroup], WOLFolder.FolderIDTypes.GUID);
                        }
                    }
                    if (FTarget == null)
                    {
                        FTarget = f;
                    }
                    FTarget.AddHost(h);
                    h.IsSaved = true;
                    AddedHosts++;
                    if (h.WorkGroup != "")
                    {
                        OnCheckWorkGroup(h.WorkGroup);
                    }
                    OnNetworkHostChanged(h);
                }
            }
            // SavedHostsChanged is raised once for the whole batch rather than once for each host.
            if (AddedHosts > 0)
            {
                OnSavedHostsChanged();
            }
            return AddedHosts;
        }

        /// <summary>
        /// Runs an automatic scan on a background thread, so the caller does not wait for it and
        /// the thread does not keep the process alive; it returns at once while a scan is running.
        /// </summary>
        private void WOLWorkspace_OnlineStateChanged(WOLHost h)
        {
            if (ScanningNetwork)
            {
                return;
            }
            Thread t = new Thread(WOLWorkspace_OnlineStateChangedThread);
            t.IsBackground = true;
            t.Start();
        }
        private void WOLWorkspace_OnlineStateChangedThread()
        {
            SearchNetwork(true);
        }
        /// <summary>
        /// Starts an automatic scan roughly every 10 seconds (10000 ms), skipping a round while
        /// another scan is running; the loop has no exit.
        /// </summary>
        private void NetworkThreadStart()
        {
            while (true)
            {
                if (!ScanningNetwork)
                {
                    SearchNetwork(true);
                }
                Thread.Sleep(10000);
            }
        }
        public WOLHost[] SearchNetwork()
        {
            return SearchNetwork(false);
        }
        /// <summary>
        /// Merges the hosts returned by WOL.FindHosts into NetworkFolder and returns that array, or
        /// an empty array when a scan is already running or FindHosts threw. With automatic false
        /// the run calls Application.DoEvents between steps so the window keeps handling messages
        /// while it works.
        /// </summary>
        private WOLHost[] SearchNetwork(bool automatic)
        {
            if (ScanningNetwork)
            {
                return new WOLHost[0];
            }
            while (ScanningNetwork)
            {
                Thread.Sleep(100);
                if (!automatic)
                {
                    Application.DoEvents();
                }
            }
            // ScanningNetwork stays true until the very end, including after an exception.
            // Background triggers skip their run while it is set, so at most one merge into
            // NetworkFolder happens at a time. It is checked and set under one lock, so of two
            // scans that start together only one runs.
            lock (THREADLOCK)
            {
                if (_ScanningNetwork)
                {
                    return new WOLHost[0];
                }
                _ScanningNetwork = true;
            }
            // Cleared only after this run owns the scan flag, so just hosts added during this run
            // can force the change notification.
            NewHosts = false;
            OnStartNetworkSearch(this);
            if (!automatic)
            {
                Application.DoEvents();
            }
            WOLHost[] Hosts = new WOLHost[0];
            try
            {
                Hosts = WOL.FindHosts();
                bool HostsChanged = false;
                if (Hosts.Length > 0)
                {
                    foreach (WOLHost h in Hosts)
                    {
                        //Add this host to the network folder, but also replace the host with an updated entry if already existing
                        //Also, only update the object lists if something was really changed (don't spam all reporters with change notifications)
                        WOLHost Old = NetworkFolder.GetHost(h.MAC, WOLHost.HostIDTypes.MAC);
                        WOLHost OldList = null;
                        bool NewHost = false;
                        // Hosts are matched by MAC. An unchanged host is skipped, a changed one
                        // replaces the old entry at the same index, and an unknown one is
                        // appended. Example: NetworkFolder holds MAC A named x and the scan
                        // returns A named y; IsEqual fails, the new object takes A's index and
                        // HostsChanged becomes true.
                        if (Old != null)
                        {
                            if (h.IsEqual(Old))
                            {
                                continue;
                            }
                            OldList = Old;
                            Old = h;
                        }
                        else
                        {
                            Old = h;
                            NewHost = true;
                        }
                        // A found host whose MAC is also in RootFolder is flagged as saved, and
                        // its workgroup is reported so handlers can check it.
                        if (RootFolder.GetHost(h.MAC, WOLHost.HostIDTypes.MAC) != null)
                        {
                            h.IsSaved = true;
                            if (h.WorkGroup != "")
                            {
                                OnCheckWorkGroup(h.WorkGroup);
                                Application.DoEvents();
                            }
                        }
                        if (!NewHost)
                        {
                            NetworkFolder.Hosts[NetworkFolder.Hosts.IndexOf(OldList)] = Old;
                        }
                        else
                        {
                            NetworkFolder.AddHost(Old);
                        }
                        HostsChanged = true;
                    }
                }
                // Listeners are notified once per scan, and only if an entry was added or replaced
                // here or WOL_NetworkHostFound added one.
                if (HostsChanged || NewHosts)
                {
                    OnNetworkHostsChanged();
                    Application.DoEvents();
                }
                // Manual scans pass true so the user may be asked before saved hosts are updated;
                // automatic scans never ask.
                FindHostUpdates(!automatic);
            }
            catch
            {
                //Ignore errors
            }
            // Reached after an error too, so every StartNetworkSearch is matched by a
            // StopNetworkSearch before the flag is cleared.
            OnStopNetworkSearch(this);
            if (!automatic)
            {
                Application.DoEvents();
            }
            ScanningNetwork = false;
            return Hosts;
        }

        /// <summary>
        /// Folds one found host into NetworkFolder by MAC. An unknown MAC gets a new entry built
        /// from the found values and marked DynamicIP; a known MAC is updated only when the found
        /// host has a non-empty field that differs.
        /// </summary>
        private void WOL_NetworkHostFound(WOLHost h)
        {
            WOLHost tmpH = NetworkFolder.GetHost(h.MAC, WOLHost.HostIDTypes.MAC);
            if (tmpH == null)
            {
                //Add H
                NewHosts = true;
                tmpH = new WOLHost();
                tmpH.Name = h.Name;
                tmpH.MAC = h.MAC;
                tmpH.DynamicIP = true;
                tmpH.DeviceType = h.DeviceType;
                tmpH.Hardware = h.Hardware;
                if (h.IPAddresses.Count > 0)
                {
                    tmpH.IPAddresses.AddRange(h.IPAddresses);
                }
                tmpH.URL = h.URL;
                tmpH.WorkGroup = h.WorkGroup;
                tmpH.Updated = DateTime.Now;
                tmpH.IsSaved = RootFolder.GetHost(h.MAC, WOLHost.HostIDTypes.MAC) != null;
                NetworkFolder.AddHost(tmpH);
                OnNetworkHostChanged(tmpH);
            }
            else
            {
                tmpH.IPAddresses.Sort();
                h.IPAddresses.Sort();
                if ((tmpH.Name != h.Name && h.Name != "" && h.Name != h.IPAddress) || (tmpH.DeviceType != h.DeviceType && h.DeviceType != "") || (tmpH.Hardware != h.Hardware && h.Hardware != "") || (tmpH.URL != h.URL && h.URL != "") || (tmpH.WorkGroup != h.WorkGroup && h.WorkGroup != "") || (String.Join(",", tmpH.IPAddresses.ToArray()) != String.Join(",", h.IPAddresses.ToArray()) && h.IPAddresses.Count > 0))
                {
                    // Empty found values never erase stored ones, and a name equal to the host's
                    // IPAddress is not taken as a name.
                    if (h.Name != "" && h.Name != h.IPAddress)
                    {
                        tmpH.Name = h.Name;
                    }
                    if (h.DeviceType != "")
                    {
                        tmpH.DeviceType = h.DeviceType;
                    }
                    if (h.Hardware != "")
                    {
                        tmpH.Hardware = h.Hardware;
                    }
                    if (h.IPAddresses.Count > 0)
                    {
                        tmpH.IPAddresses.Clear();
                        tmpH.IPAddresses.AddRange(h.IPAddresses);
                    }
                    if (h.URL != "")
                    {
                        tmpH.URL = h.URL;
                    }
                    if (h.WorkGroup != "")
                    {
                        tmpH.WorkGroup = h.WorkGroup;
                    }
                    tmpH.Updated = DateTime.Now;
                    OnNetworkHostChanged(tmpH);
                }
            }
        }
        public void FindHostUpdates(bool askSave)
        {
            FindHostUpdates(null, askSave, false);
        }
        /// <summary>
        /// Works in two stages: it first records, under each saved host's GUID, the fields that
        /// differ from the matching found host, then writes them all into the saved hosts or none
        /// of them. With hosts null it checks a copy of NetworkFolder's host list. force records
        /// name, IPs, hardware, URL and device type even when they are equal or empty, but not the
        /// workgroup.
        /// </summary>
        public void FindHostUpdates(List<WOLHost> hosts, bool askSave, bool force)
        {
            IniFile vUpdatedNames = new IniFile();
            IniFile vUpdatedWorkGroups = new IniFile();
            IniFile vUpdatedIPs = new IniFile();
            IniFile vUpdatedHardware = new IniFile();
            IniFile vUpdatedURL = new IniFile();
            IniFile vUpdatedDeviceTypes = new IniFile();
            // This local list shadows the NewHosts property; it collects found hosts with no saved
            // match, and only when AutoSave is "1".
            List<WOLHost> NewHosts = new List<WOLHost>();
            if (hosts == null)
            {
                hosts = new List<WOLHost>();
                hosts.AddRange(NetworkFolder.Hosts);
            }
            foreach (WOLHost nH in hosts)
            {
                //Kick out saved hosts
                WOLHost sH = RootFolder.GetHost(nH.MAC, WOLHost.HostIDTypes.MAC);
                if (sH != null)
                {
                    nH.IsSaved = true;
                }
                else if (WOLApp.INI["AutoSave"] == "1")
                {
                    NewHosts.Add(nH);
                }
                //Enqueue entry for stage 2
                if (sH != null)
                {
                    // A name that is one of the host's own IP addresses is not recorded as a new
                    // name unless force is set.
                    if ((sH.Name != nH.Name && nH.Name != "" && !nH.IPAddresses.Contains(nH.Name)) || force)
                    {
                        vUpdatedNames[sH.GUID] = nH.Name;
                    }
                    if (nH.WorkGroup != sH.WorkGroup && nH.WorkGroup != "")
                    {
                        vUpdatedWorkGroups[sH.GUID] = nH.WorkGroup;
                    }
                    sH.IPAddresses.Sort();
                    nH.IPAddresses.Sort();
                    // IP lists are compared after sorting, joined with ";", and the joined form is
                    // stored so stage 2 can split it back into the list.
                    if ((String.Join(";", nH.IPAddresses.ToArray()) != String.Join(";", sH.IPAddresses.ToArray()) && nH.IPAddress != "") || force)
                    {
                        vUpdatedIPs[sH.GUID] = String.Join(";", nH.IPAddresses.ToArray());
                    }
                    if ((nH.Hardware != sH.Hardware && nH.Hardware != "") || force)
                    {
                        vUpdatedHardware[sH.GUID] = nH.Hardware;
                    }
                    if ((nH.URL != sH.URL && nH.URL != "") || force)
                    {
                        vUpdatedURL[sH.GUID] = nH.URL;
                    }
                    if ((nH.DeviceType != sH.DeviceType && nH.DeviceType != "") || force)
                    {
                        vUpdatedDeviceTypes[sH.GUID] = nH.DeviceType;
                    }
                }
            }
            //Save NewHosts now, they will be masked and replaced when scanning the updated networkhosts
            if (NewHosts.Count > 0)
            {
                // Hosts saved here had no saved match in stage 1, so they add no entries to the
                // update lists; automatic is true, so EnableList decides their folder.
                SaveNewHosts(WOLApp.CurrentFolder, NewHosts, true);
            }
            if (vUpdatedNames.Keys.Length > 0 || vUpdatedWorkGroups.Keys.Length > 0 || vUpdatedIPs.Keys.Length > 0 || vUpdatedHardware.Keys.Length > 0 || vUpdatedURL.Keys.Length > 0 || vUpdatedDeviceTypes.Keys.Length > 0)
            {
                bool Update = WOLApp.INI["AutoUpdate"] == "1";
                bool AskUser = false;
                // When AutoUpdate is off, a non-quiet run with askSave set marks AskUser and asks
                // the user, whose answer turns Update on or leaves it off.
                if ((!Update && Program.Args.Contains("/quiet") == false) && askSave == true)
                {
                    AskUser = true;
                    Update = MessageBox.Show(Language.GetString("T_UpdateHosts"), Language.GetString("H_UpdateHosts"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes;
                }
                // Example: AutoUpdate off, askSave false and force true applies the changes
                // without asking; AutoUpdate off, askSave true, the user answers No and force true
                // applies nothing, because AskUser is set.
                if (Update || (AskUser == false && force == true))
                {
                    foreach (string sK in vUpdatedNames.Keys)
                    {
                        WOLHost sH = RootFolder.GetHost(sK, WOLHost.HostIDTypes.GUID);
                        sH.Updated = DateTime.Now;
                        sH.Name = vUpdatedNames[sK];
                    }
                    foreach (string sK in vUpdatedWorkGroups.Keys)
                    {
                        WOLHost sH = RootFolder.GetHost(sK, WOLHost.HostIDTypes.GUID);
                        sH.Updated = DateTime.Now;
                        sH.WorkGroup = vUpdatedWorkGroups[sK];
                    }
                    foreach (string sK in vUpdatedIPs.Keys)
                    {
                        WOLHost sH = RootFolder.GetHost(sK, WOLHost.HostIDTypes.GUID);
                        sH.Updated = DateTime.Now;
                        sH.IPAddresses.Clear();
                        // Splitting on ";" reverses the join made in stage 1.
                        sH.IPAddresses.AddRange(vUpdatedIPs[sK].Split(";".ToCharArray()));
                    }
                    foreach (string sK in vUpdatedHardware.Keys)
                    {
                        WOLHost sH = RootFolder.GetHost(sK, WOLHost.HostIDTypes.GUID);
                        sH.Updated = DateTime.Now;
                        sH.Hardware = vUpdatedHardware[sK];
                    }
                    foreach (string sK in vUpdatedURL.Keys)
                    {
                        WOLHost sH = RootFolder.GetHost(sK, WOLHost.HostIDTypes.GUID);
                        sH.Updated = DateTime.Now;
                        sH.URL = vUpdatedURL[sK];
                    }
                    foreach (string sK in vUpdatedDeviceTypes.Keys)
                    {
                        WOLHost sH = RootFolder.GetHost(sK, WOLHost.HostIDTypes.GUID);
                        sH.Updated = DateTime.Now;
                        sH.DeviceType = vUpdatedDeviceTypes[sK];
                    }
                    // Raised once after all fields are written; it marks the workspace unsaved,
                    // which can trigger an AutoSave.
                    OnSavedHostsChanged();
                }
            }
        }

        /// <summary>
        /// Only a monitored host that is not online and has no ping error gets a tracking thread
        /// when monitor is requested; every other case sends a single WakeUp with no follow-up.
        /// </summary>
        public void Boot(WOLHost h, bool monitor)
        {
            if (monitor && h.Online != WOLHost.OnlineStatus.Online && !h.PingError && h.Monitor)
            {
                Thread t = new Thread(BootThread);
                lock (THREADLOCK)
                {
                    // Stored before Start, because BootThread looks its host up by this ID as its
                    // first step and the lookup would throw if the entry were missing.
                    _WakeThreadHosts[t.ManagedThreadId] = h;
                }
                t.IsBackground = true;
                t.Start();
            }
            else
            {
                WOL.WakeUp(h);
            }
        }

        /// <summary>
        /// Sends the first wake-up, then checks the host once a second until it is online,
        /// resending within the try limit when a host-specific boot time is set, or declaring a
        /// boot error after the general timeout. It returns quietly as soon as the host stops
        /// booting, and raises Booted only when it leaves the loop because the host is online.
        /// </summary>
        private void BootThread()
        {
            //Get the required variables to use while we're booting
            WOLHost h;
            lock (THREADLOCK)
            {
                h = _WakeThreadHosts[Thread.CurrentThread.ManagedThreadId];
                _WakeThreadHosts.Remove(Thread.CurrentThread.ManagedThreadId);
            }
            h.RegisterBoot(true);
            WOL.WakeUp(h);
            // Defaults of 300 seconds and 3 tries apply when the INI keys are empty.
            int MaxBootTime = 300;
            if (WOLApp.INI["MaxBootTime"] != "")
            {
                Tools.TryParseInt(WOLApp.INI["MaxBootTime"], out MaxBootTime);
            }
            int MaxBootTrys = 3;
            if (WOLApp.INI["MaxBootTrys"] != "")
            {
                Tools.TryParseInt(WOLApp.INI["MaxBootTrys"], out MaxBootTrys);
            }
            while (h.Online != WOLHost.OnlineStatus.Online)
            {
                //Until we know that we're online
                Thread.Sleep(1000);
                if (!h.Booting)
                {
                    //Handle the host not booting anymore (via aborting boot, turning on, etc)
                    return;
                }
                // Whole seconds since the last wake-up was registered.
                int WaitTime = (int)(DateTime.Now - h.LastBoot).TotalSeconds;
                if (h.LastBootTime > 0)
                {
                    //We were able to send something and we've got a submitted maxbootingtime for a full reboot
                    if (WaitTime > h.LastBootTime)
                    {
                        //No time to waste, let's try again
                        if (h.BootTry < MaxBootTrys)
                        {
                            //We still have some trys left
                            h.RegisterBoot(false);
                            WOL.WakeUp(h);
                        }
                        else
                        {
                            //We've tried enough up until now, time to declare an error...
                            h.LastBootTime = 0;
                            Saved = false;
                            h.BootError = true;
                            OnBootError(h);
                            return;
                        }
                    }
                }
                else
                {
                    //We didn't submit any boot time yet or it has/was timed out.  Check for general timeout.
                    if (WaitTime > MaxBootTime)
                    {
                        //Just a single boot attempt with that thank you very much
                        h.LastBootTime = 0;
                        // The host's state changed, so the workspace is marked unsaved, which can
                        // trigger an AutoSave from this thread.
                        Saved = false;
                        h.BootError = true;
                        OnBootError(h);
                        return;
                    }
                }
            }
            OnBooted(h);
        }
    }
}
