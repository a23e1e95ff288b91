/*
 * Main window of the host manager. A tree tab chooses a scope: all hosts, a workgroup, a device
 * type or a saved folder. A list tab shows the hosts in that scope, and menus add, edit, delete
 * and wake hosts, manage folders and open or save workspace files. All data lives in the shared
 * WOLApp.WORKSPACE and all settings in WOLApp.INI; each edit sets Saved to false and then calls
 * RebuildTree or RebuildList, which read the tree selection through CurrentFolder and
 * CurrentHosts. Selecting a tree node rebuilds the list, and RebuildTree ends by reselecting
 * NodeAll, so rebuilding the tree also refreshes the list. A close that does not go through the
 * Exit menu writes backup files that GUI_Load restores on the next start, and SMS interceptors
 * built from INI options open an SMS dialog for messages that start with the configured password.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Text;
using Microsoft.WindowsMobile.PocketOutlook.MessageInterception;
using Microsoft.WindowsMobile.PocketOutlook;

namespace WOL
{
	public class GUI : Form
	{
		private System.Windows.Forms.MainMenu MainMenu;
		private System.Windows.Forms.MenuItem M_File;
		private System.Windows.Forms.MenuItem M_File_Exit;
		private System.Windows.Forms.MenuItem M_File_New;
		private System.Windows.Forms.MenuItem M_File_Open;
		private System.Windows.Forms.MenuItem M_File_Save;
		private System.Windows.Forms.MenuItem M_Host;
		private System.Windows.Forms.MenuItem M_Host_Delete;
		private System.Windows.Forms.MenuItem M_Host_Add;
		private System.Windows.Forms.MenuItem M_Host_Edit;
		/// <summary>
		/// Hosts in the tree's current scope. Each item's Tag holds the host GUID, which every host
		/// command uses to look the host up again in the workspace rather than trusting the list.
		/// </summary>
		private System.Windows.Forms.ListView Hosts;
		private System.Windows.Forms.ColumnHeader cName;
		private System.Windows.Forms.ColumnHeader cIP;
		private System.Windows.Forms.ColumnHeader cMAC;
		private System.Windows.Forms.MenuItem M_Host_Wake;
		private System.Windows.Forms.ContextMenu HostsMenu;
		private System.Windows.Forms.MenuItem HostsMenu_Wake;
		private System.Windows.Forms.MenuItem HostsMenu_Edit;
		private System.Windows.Forms.MenuItem HostsMenu_Delete;
		private System.Windows.Forms.MenuItem M_File_Settings;
		private System.Windows.Forms.MenuItem M_File_SaveAs;
		private System.Windows.Forms.OpenFileDialog ofd;
		private System.Windows.Forms.SaveFileDialog sfd;
		private System.Windows.Forms.MenuItem M_File_Help;
		private System.Windows.Forms.MenuItem HostsMenu_Add;
		/// <summary>
		/// Fixed top nodes come from InitializeComponent and are reached by position through
		/// NodeLocal and its children. Folder nodes carry a folder GUID as Tag, user device type
		/// nodes ':' plus a type GUID, and workgroup nodes the upper-cased group name.
		/// </summary>
		private System.Windows.Forms.TreeView Tree;
		/// <summary>
		/// The first DefaultSymbolCount images are the built-in icons. RebuildTree appends icons
		/// for device types after them and trims the list back to that count on each rebuild.
		/// </summary>
		public System.Windows.Forms.ImageList TypeImages;
		private System.Windows.Forms.MenuItem M_Folder;
		private System.Windows.Forms.MenuItem M_Folder_Delete;
		private System.Windows.Forms.MenuItem M_Folder_Add;
		private System.Windows.Forms.MenuItem M_Folder_Edit;
		private System.Windows.Forms.MenuItem M_About;
		private System.Windows.Forms.ContextMenu FolderMenu;
		private System.Windows.Forms.MenuItem FolderMenu_Delete;
		private System.Windows.Forms.MenuItem FolderMenu_Add;
		private System.Windows.Forms.MenuItem FolderMenu_Edit;
		private System.Windows.Forms.TabControl Tabs;
		private System.Windows.Forms.TabPage tFolder;
		private System.Windows.Forms.TabPage tList;
		private System.Windows.Forms.MenuItem M_Host_WakeEditor;
		private System.Windows.Forms.MenuItem M_File_Password;
		private System.Windows.Forms.ColumnHeader cComment;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 0 lists hosts in ascending key order and 1 in descending order; Hosts_ColumnClick flips
		/// it.
		/// </summary>
		int SortOrder=0;
		/// <summary>
		/// Index of the clicked list column, which picks the sort key in RebuildList: 1 IP, 2 MAC,
		/// 3 comment, any other value the name.
		/// </summary>
		int SortedColumn=0;
		/// <summary>
		/// Set while RebuildTree runs, so a nested call returns at once instead of rebuilding a
		/// half-built tree.
		/// </summary>
		bool RefreshingTree=false;
		/// <summary>
		/// Application ID under which MR registers its launcher and under which MS reattaches to
		/// that registration.
		/// </summary>
		private const string SMSSERVICENAME="WOLTSMS";
		/// <summary>
		/// Interceptor for bodies that start with the password and a space; SMSServiceRunning looks
		/// only at this field.
		/// </summary>
		private MessageInterceptor MI=null;
		/// <summary>
		/// Interceptor for bodies that end with the password, a space and 'r'; it is the one that
		/// registers the application launcher.
		/// </summary>
		private MessageInterceptor MR=null;
		/// <summary>
		/// Interceptor created from SMSSERVICENAME; it feeds the same handler as MI.
		/// </summary>
		private MessageInterceptor MS=null;
		/// <summary>
		/// Set only on the Exit path. GUI_Closing writes backup files only while it is still false.
		/// </summary>
		private bool CloseWin=false;

		/// <summary>
		/// Number of built-in images in TypeImages, fixed once in the constructor.
		/// </summary>
		int DefaultSymbolCount=0;
		
		public GUI()
		{
            // The wait cursor stays on until GUI_Load sets it back to the default.
            Cursor.Current = Cursors.WaitCursor;

            InitializeComponent();

            // Taken right after InitializeComponent, so it counts only the built-in images.
            // RebuildTree trims TypeImages back to this count before it appends device type icons.
            DefaultSymbolCount = TypeImages.Images.Count;

            // The handler is hooked before CurrentLanguage is assigned, so a LanguageChanged
            // raised by that assignment reaches SetLanguage. With no language configured,
            // SetLanguage is called directly to label the controls.
            Language.LanguageChanged += new Language.LanguageChangedDelegate(Language_LanguageChanged);
			if (WOLApp.INI["Language"]!="")
			{
				Language.CurrentLanguage=WOLApp.INI["Language"];
			}
			else
			{
				SetLanguage();
			}
            // An empty workspace is put in place first, so WORKSPACE is set even when no file is
            // opened below or the file is missing.
            WOLApp.WORKSPACE = new WOLWorkspace(false,"");

            // A leftover data backup means the last session ended without Exit. GUI_Load restores
            // that backup instead, so the last file is not opened here.
            if (!File.Exists(Path.Combine(Tools.ApplicationFolder, "WOL.dat.backup")))
            {
                if (WOLApp.INI["AutoOpen"] == "1" && WOLApp.INI["LastFile"] != "")
                {
                    if (File.Exists(WOLApp.INI["LastFile"]))
                    {
                        WOLApp.WORKSPACE = new WOLWorkspace(false, WOLApp.INI["LastFile"]);
                    }
                }
            }
			RebuildTree();
		}

        /// <summary>
        /// Relabels the menus, tabs, name column and fixed tree nodes from the current language.
        /// NodeTypes.Nodes[0] to [5] are the six built-in types; they stay at the front because
        /// RebuildTree only removes ':'-tagged nodes and appends new ones after them.
        /// </summary>
        void SetLanguage()
        {
            cName.Text = Language.GetString("Host");
            tFolder.Text=Language.GetString("Folder");
            tList.Text = Language.GetString("List");

			M_File.Text=Language.GetString("LFile");
			M_File_Exit.Text=Language.GetString("LFileExit");
			M_File_Password.Text=Language.GetString("LPassword");
			M_File_Help.Text=Language.GetString("LFileHelp");
			M_File_New.Text=Language.GetString("LFileNew");
			M_File_Open.Text=Language.GetString("LFileOpen");
			M_File_Save.Text=Language.GetString("LFileSave");
			M_File_SaveAs.Text=Language.GetString("LFileSaveAs");
			M_File_Settings.Text=Language.GetString("LFileSettings");
			M_Host.Text=Language.GetString("Host");
			M_Host_Add.Text=Language.GetString("LAdd");
			M_Host_Delete.Text=Language.GetString("LDelete");
			M_Host_Edit.Text=Language.GetString("LEdit");
			M_Host_Wake.Text=Language.GetString("LWakeUp");
			M_Host_WakeEditor.Text=Language.GetString("LWakeUpEditor");
			M_Folder.Text=Language.GetString("Folder");
			M_Folder_Add.Text=Language.GetString("LAdd");
			M_Folder_Delete.Text=Language.GetString("LDelete");
			M_Folder_Edit.Text=Language.GetString("LEdit");
			M_About.Text=Language.GetString("LAbout");
			NodeLocal.Text=Language.GetString("FLocal");
			NodeAll.Text=Language.GetString("FAll");
			NodeWorkGroups.Text=Language.GetString("FGroups");
			NodeTypes.Text=Language.GetString("FDevices");
			NodeRoot.Text=Language.GetString("FSaved");
			NodeTypes.Nodes[0].Text=Language.GetString("LWorkstation");
			NodeTypes.Nodes[1].Text=Language.GetString("LServer");
			NodeTypes.Nodes[2].Text=Language.GetString("LGateway");
			NodeTypes.Nodes[3].Text=Language.GetString("LPrinter");
			NodeTypes.Nodes[4].Text=Language.GetString("LScanner");
			NodeTypes.Nodes[5].Text=Language.GetString("FOthers");
			HostsMenu_Add.Text=Language.GetString("LAdd");
			HostsMenu_Delete.Text=Language.GetString("LDelete");
			HostsMenu_Edit.Text=Language.GetString("LEdit");
			HostsMenu_Wake.Text=Language.GetString("LWakeUp");
			FolderMenu_Add.Text=Language.GetString("LAdd");
			FolderMenu_Delete.Text=Language.GetString("LDelete");
			FolderMenu_Edit.Text=Language.GetString("LEdit");


		}
		void Language_LanguageChanged(string language)
		{
            SetLanguage();
		}

		/// <summary>
		/// Folders can be added under any saved folder node, and also under NodeRoot itself, which
		/// CanEditFolder rejects.
		/// </summary>
		public bool CanAddFolder
		{
			get
			{
				return CanEditFolder || Tree.SelectedNode==NodeRoot;
			}
		}
		/// <summary>
		/// Returns false for no selection and for the fixed nodes, every workgroup node and every
		/// device type node, built-in or user. That leaves only the folder nodes below NodeRoot.
		/// </summary>
		public bool CanEditFolder
		{
			get
			{
				if(Tree.SelectedNode==null)
				{
					return false;
				}
                if (Tree.SelectedNode == NodeLocal || Tree.SelectedNode == NodeAll || Tree.SelectedNode == NodeRoot ||
                    Tree.SelectedNode == NodeTypes || Tree.SelectedNode == NodeWorkGroups ||
                    NodeWorkGroups.Nodes.Contains(Tree.SelectedNode) || NodeTypes.Nodes.Contains(Tree.SelectedNode))
                {
                    return false;
                }

				return true;
			}
		}

		/// <summary>
		/// No selection, the fixed nodes, workgroup nodes and type nodes all map to RootFolder;
		/// only a folder node is resolved through its GUID Tag. The value is recomputed on each
		/// read, so it always follows the selection at that moment.
		/// </summary>
		WOLFolder CurrentFolder
		{
			get
			{
				if(Tree.SelectedNode==null)
				{
					return WOLApp.WORKSPACE.RootFolder;
				}
				else if(Tree.SelectedNode==NodeLocal || Tree.SelectedNode==NodeAll || Tree.SelectedNode==NodeTypes || 
					Tree.SelectedNode==NodeWorkGroups || NodeTypes.Nodes.Contains(Tree.SelectedNode)||
                    NodeWorkGroups.Nodes.Contains(Tree.SelectedNode)||
					Tree.SelectedNode==NodeRoot)
				{
					return WOLApp.WORKSPACE.RootFolder;
				}
				else
				{
					return WOLApp.WORKSPACE.RootFolder.GetFolder((string)Tree.SelectedNode.Tag,WOLFolder.FolderIDTypes.GUID);
				}
			}
		}
		/// <summary>
		/// Builds a new list on each read. All, Local, Types and Workgroups give every host in the
		/// folder tree; a built-in type node gives that type, and a workgroup node gives that
		/// group. NodeRoot gives only the hosts placed directly in RootFolder, and a folder node
		/// gives only its own hosts. With no selection the list is empty.
		/// </summary>
		List<WOLHost> CurrentHosts
		{
			get
			{
				List<WOLHost> hosts=new List<WOLHost>();
				if(Tree.SelectedNode==null)
				{
					return hosts;
				}
					
				if(Tree.SelectedNode==NodeLocal || Tree.SelectedNode==NodeAll || Tree.SelectedNode==NodeTypes || Tree.SelectedNode==NodeWorkGroups)
				{
					hosts.AddRange(WOLApp.WORKSPACE.RootFolder.GetHostsRecursive());
				}
				else if(NodeTypes.Nodes.Contains(Tree.SelectedNode))
				{
					// Built-in type nodes have plain tags; user type nodes carry ':' plus the type
					// GUID and fall through to default.
					switch((string)Tree.SelectedNode.Tag)
					{
						case "WORKSTATION":
                            hosts.AddRange(WOLApp.WORKSPACE.RootFolder.GetWorkstations(true));
							break;
						case "SERVER":
                            hosts.AddRange(WOLApp.WORKSPACE.RootFolder.GetServers(true));
							break;
						case "GATEWAY":
                            hosts.AddRange(WOLApp.WORKSPACE.RootFolder.GetGateways(true));
							break;
						case "PRINTER":
                            hosts.AddRange(WOLApp.WORKSPACE.RootFolder.GetPrinters(true));
							break;
						case "SCANNER":
                            hosts.AddRange(WOLApp.WORKSPACE.RootFolder.GetScanners(true));
							break;
						case "OTHERS":
                            hosts.AddRange(WOLApp.WORKSPACE.RootFolder.GetOthers(true));
							break;
						default:
                            // Substring(1) drops the leading ':', so for tag ':abc' the lookup
                            // gets 'abc'. When no type is found, every host is listed.
                            WOLDeviceType dt = WOLDeviceType.GetAllDeviceType(((string)Tree.SelectedNode.Tag).Substring(1));
                            if(dt==null)
                            {
                                hosts.AddRange(WOLApp.WORKSPACE.RootFolder.GetHostsRecursive());
                            }
                            else
                            {
                                hosts.AddRange(WOLApp.WORKSPACE.RootFolder.GetUserDeviceType(dt.GUID, true));
                            }
							break;
					}
				}
				else if (NodeWorkGroups.Nodes.Contains(Tree.SelectedNode))
				{
					hosts.AddRange(WOLApp.WORKSPACE.RootFolder.GetHostsByWorkgroup((string)Tree.SelectedNode.Tag));
				}
				else if(Tree.SelectedNode==NodeRoot)
				{
					hosts.AddRange(WOLApp.WORKSPACE.RootFolder.Hosts);
				}
				else
				{
					hosts.AddRange(WOLApp.WORKSPACE.RootFolder.GetFolder((string)Tree.SelectedNode.Tag,WOLFolder.FolderIDTypes.GUID).Hosts);
				}
				return hosts;
			}
		}
		/// <summary>
		/// InitializeComponent fixes the layout: Local is the only top node, with All, Workgroups,
		/// Device types and Saved hosts as children 0 to 3. These getters rely on that order.
		/// </summary>
		TreeNode NodeLocal
		{
			get
			{
				return Tree.Nodes[0];
			}
		}
		TreeNode NodeAll
		{
			get
			{
				return NodeLocal.Nodes[0];
			}
		}
		TreeNode NodeWorkGroups
		{
			get
			{
				return NodeLocal.Nodes[1];
			}
		}
		TreeNode NodeTypes
		{
			get
			{
				return NodeLocal.Nodes[2];
			}
		}
		TreeNode NodeRoot
		{
			get
			{
				return NodeLocal.Nodes[3];
			}
		}
        /// <summary>
        /// Only MI is checked, so StopSMSService does nothing when MI was never created, for
        /// example when no SMS password is stored.
        /// </summary>
        public bool SMSServiceRunning
        {
            get
            {
                return MI!=null;
            }
        }
		
		#region Event-Handler

		private void M_File_Save_Click(object sender, EventArgs e)
		{
			// A workspace with no file name yet is saved through the Save As dialog.
			if(WOLApp.WORKSPACE.FileName=="")
			{
				M_File_SaveAs_Click(null,null);
			}
			else
			{
				Cursor.Current=Cursors.WaitCursor;
				WOLApp.WORKSPACE.Save();
				Cursor.Current=Cursors.Default;
			}
		}

		private void M_File_Open_Click(object sender, EventArgs e)
		{
			// Pending changes are offered for saving first. A cancel there, or in the file dialog,
			// leaves the current workspace loaded.
			if(!SaveBefore())return;
			try
			{
                if (ofd.ShowDialog()==DialogResult.Cancel) return;

			}
			finally
			{
				GC.Collect();
			}
			Cursor.Current=Cursors.WaitCursor;
            WOLApp.WORKSPACE = new WOLWorkspace(false, ofd.FileName,false);

            // LastFile is remembered only when AutoOpen is on; the constructor reopens it on the
            // next start.
            WOLApp.INI["LastFile"] = (WOLApp.INI["AutoOpen"] == "1") ? ofd.FileName : "";
			RebuildTree();
			Cursor.Current=Cursors.Default;
		}

		private void M_File_New_Click(object sender, EventArgs e)
		{
			// If the user cancels the save prompt, the current workspace is kept.
			if(!SaveBefore())return;

			Cursor.Current=Cursors.WaitCursor;
            WOLApp.WORKSPACE = new WOLWorkspace();

			// Cleared so the constructor does not reopen a file on the next start.
			WOLApp.INI["LastFile"] = "";
			
			RebuildTree();
			Cursor.Current=Cursors.Default;
		}

		/// <summary>
		/// Settings may change what the tree shows, so the tree is rebuilt after the dialog closes,
		/// whatever its result.
		/// </summary>
		private void M_File_Settings_Click(object sender, EventArgs e)
		{
			Cursor.Current=Cursors.WaitCursor;

			using(SettingsEditor se=new SettingsEditor())
			{
				se.ShowDialog();
			}
			RebuildTree();
			GC.Collect();
			Cursor.Current=Cursors.Default;
		}

		private void M_File_SaveAs_Click(object sender, EventArgs e)
		{
			SaveAs();
		}
        /// <summary>
        /// Returns false on cancel and otherwise the result of Save. The chosen name is set on the
        /// workspace, and LastFile on the INI, before Save runs.
        /// </summary>
        private bool SaveAs()
        {
            try
            {
                if (sfd.ShowDialog() == DialogResult.Cancel) return false;
            }
            finally
            {
                GC.Collect();
            }
            
            Cursor.Current = Cursors.WaitCursor;
            WOLApp.WORKSPACE.FileName = sfd.FileName;

            WOLApp.INI["LastFile"] = (WOLApp.INI["AutoOpen"] == "1") ? sfd.FileName : "";

            try
            {
                return WOLApp.WORKSPACE.Save();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
		/// <summary>
		/// Returns true when the caller may go on: nothing unsaved, the user chose No, or the save
		/// succeeded. Cancel, a canceled Save As or a failed save returns false, and every caller
		/// then stops.
		/// </summary>
		private bool SaveBefore()
		{
			if(WOLApp.WORKSPACE.Saved) return true;

			DialogResult dr=MessageBox.Show(Language.GetString("T_SaveChangesBefore"),Language.GetString("H_SaveChangesBefore"),
                    MessageBoxButtons.YesNoCancel,MessageBoxIcon.Asterisk,MessageBoxDefaultButton.Button1);
			GC.Collect();
			if(dr==DialogResult.Cancel)return false;
			if(dr==DialogResult.Yes)
			{
				if(WOLApp.WORKSPACE.FileName!="")
				{
					return WOLApp.WORKSPACE.Save();
				}
				else
				{
					return SaveAs();
				}
			}
			return true;

		}
		/// <summary>
		/// Confirms with No as the default button, then wakes each selected host, looked up again
		/// by the GUID in its item Tag.
		/// </summary>
		private void M_Host_Wake_Click(object sender, EventArgs e)
		{
			if(Hosts.SelectedIndices.Count<1) return;
            try
            {
                if (MessageBox.Show(Language.GetString("WakeUp") + " " + Hosts.SelectedIndices.Count.ToString() + " " + Language.GetString("Hosts") + "?", Language.GetString("WakeUp"), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.No) return;
            }
            finally
            {
                GC.Collect();
            }
            Cursor.Current = Cursors.WaitCursor;
            foreach (int index in Hosts.SelectedIndices)
            {
                WOL.WakeUp(WOLApp.WORKSPACE.RootFolder.GetHost((string)Hosts.Items[index].Tag, WOLHost.HostIDTypes.GUID));
            }
            Cursor.Current = Cursors.Default;
            MessageBox.Show(Language.GetString("MPSent") + " " + Hosts.SelectedIndices.Count.ToString() + " " + Language.GetString("Hosts") + ".", Language.GetString("Done"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            GC.Collect();
		}

		private void M_Host_Edit_Click(object sender, EventArgs e)
		{
			// Only one host can be edited at a time.
			if(Hosts.SelectedIndices.Count!=1)return;

			// HostEditor changes this host object in place; the checks below read its fields after
			// the dialog closes.
			WOLHost host=WOLApp.WORKSPACE.RootFolder.GetHost((string)Hosts.Items[Hosts.SelectedIndices[0]].Tag,WOLHost.HostIDTypes.GUID);
			try
			{
				Cursor.Current=Cursors.WaitCursor;
				using(HostEditor he=new HostEditor(host))
				{
                    // Old values are kept so that a MAC clash can be undone and workgroup and
                    // folder changes can be applied after the dialog.
                    string oldgrp = host.WorkGroup;
                    string oldmac = host.MAC;
                    WOLFolder oldfolder = host.Folder;
					// The editor is shown again until the MAC is unchanged or unused by any other
					// host, compared case-insensitively. Cancel returns at once, through finally,
					// without touching folders or groups.
					while(true)
					{
                        if (he.ShowDialog() == DialogResult.Cancel) return;
                        if (host.MAC == oldmac) break;
                        int mastercount=0;
                        foreach (WOLHost test in WOLApp.WORKSPACE.RootFolder.GetHostsRecursive())
                        {
                            if (test.MAC.ToUpper() == host.MAC.ToUpper() && test!=host)
                            {
                                mastercount++;
                                if (mastercount > 0) break;
                            }
                        }
                        if (mastercount < 1) break;
                        // The rejected MAC is replaced by the old one before the message, so the
                        // host never keeps a duplicate.
                        host.MAC = oldmac;
						MessageBox.Show(Language.GetString("T_MACexists"),Language.GetString("H_MACexists"),
                            MessageBoxButtons.OK,MessageBoxIcon.Hand,MessageBoxDefaultButton.Button1);
                        he.DialogResult = DialogResult.Cancel;
					}
                    // Removes the old group node if the edit left that group without hosts, and
                    // adds a node for the new group if none exists.
                    if (host.WorkGroup != oldgrp)
                    {
                        CheckDeleteGroup(oldgrp);
                        CheckAddGroup(host.WorkGroup);
                    }
                    // The editor may have changed host.Folder. The host is removed from the folder
                    // it was in before and added to its current one; with an unchanged folder it
                    // is removed from and re-added to the same folder.
                    WOLFolder newfolder = host.Folder;
                    oldfolder.RemoveHost(host);
                    newfolder.AddHost(host);
					Cursor.Current=Cursors.WaitCursor;
					WOLApp.WORKSPACE.Saved=false;
					RebuildList();
				}
			}
			finally
			{
				GC.Collect();
				Cursor.Current=Cursors.Default;
			}
		}

		/// <summary>
		/// Creates a host and lets HostEditor fill it, with CurrentFolder as its starting folder.
		/// The editor is shown again until no host in the workspace has the entered MAC, or the
		/// user cancels. The host is then added to the folder set on it, and its workgroup gets a
		/// tree node if it has none yet.
		/// </summary>
		private void M_Host_Add_Click(object sender, EventArgs e)
		{
			WOLHost host=new WOLHost();
			try
			{
				Cursor.Current=Cursors.WaitCursor;
                using (HostEditor he = new HostEditor(host, CurrentFolder))
				{
					while(true)
					{
						if(he.ShowDialog()==DialogResult.Cancel)return;
						if(WOLApp.WORKSPACE.RootFolder.GetHost(host.MAC,WOLHost.HostIDTypes.MAC)==null) break;
						MessageBox.Show(Language.GetString("T_MACexists"),Language.GetString("H_MACexists"),
                            MessageBoxButtons.OK,MessageBoxIcon.Hand,MessageBoxDefaultButton.Button1);
                        he.DialogResult = DialogResult.Cancel;
						
					}
					CheckAddGroup(host.WorkGroup);
					host.Folder.AddHost(host);
					Cursor.Current=Cursors.WaitCursor;
					WOLApp.WORKSPACE.Saved=false;
					RebuildList();
				}
            }
            finally
            {
                GC.Collect();
                Cursor.Current = Cursors.Default;
            }
		}

		/// <summary>
		/// Confirms with No as the default button, then removes each selected host from the folder
		/// that holds it. Group nodes are not checked here.
		/// </summary>
		private void M_Host_Delete_Click(object sender, EventArgs e)
		{
			if(Hosts.SelectedIndices.Count<1) return;
            try
            {
                if (MessageBox.Show(Language.GetString("Delete") + " " + Hosts.SelectedIndices.Count.ToString() + " " + Language.GetString("Entrys") + "?", Language.GetString("LDelete") + "?", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.No) return;
            }
            finally
            {
                GC.Collect();
            }
            Cursor.Current = Cursors.WaitCursor;
            foreach (int index in Hosts.SelectedIndices)
            {
                WOLHost h = WOLApp.WORKSPACE.RootFolder.GetHost((string)Hosts.Items[index].Tag, WOLHost.HostIDTypes.GUID);
                h.Folder.RemoveHost(h);
            }
            WOLApp.WORKSPACE.Saved = false;
            RebuildList();
            Cursor.Current = Cursors.Default;
		}

        /// <summary>
        /// Names are compared upper-cased, as CheckAddGroup stores them. The node is removed only
        /// when GetHostsByWorkgroup finds no host left; null or empty names are ignored.
        /// </summary>
        private void CheckDeleteGroup(string g)
        {
            if (g == "" || g == null) return;
            g = g.ToUpper();
            if (WOLApp.WORKSPACE.RootFolder.GetHostsByWorkgroup(g).Length < 1)
            {
                foreach (TreeNode node in NodeWorkGroups.Nodes)
                {
                    if ((string)node.Tag == g)
                    {
                        node.Remove();
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Adds an upper-cased workgroup node with icon 7 unless a node with that tag exists. For
        /// example 'office' and 'OFFICE' share one node, and null or empty names get none.
        /// </summary>
        private void CheckAddGroup(string g)
        {
            if (g == "" || g == null) return;
            g = g.ToUpper();
            foreach (TreeNode node in NodeWorkGroups.Nodes)
            {
                if ((string)node.Tag == g)
                {
                    return;
                }
            }
            TreeNode tn = new TreeNode();
            tn.ImageIndex = 7;
            tn.SelectedImageIndex = 7;
            tn.Tag = g;
            tn.Text = g;
            NodeWorkGroups.Nodes.Add(tn);
        }
		/// <summary>
		/// Refills the list from CurrentHosts, ordered by SortedColumn and SortOrder, then updates
		/// the menus through SetOptions. Layout is suspended so the control is not redrawn per
		/// item.
		/// </summary>
		private void RebuildList()
		{
            Hosts.SuspendLayout();
			Hosts.Items.Clear();
			List<WOLHost> list;

            //Create sorted list
            SortedList<string, WOLHost> sortedlist = new SortedList<string, WOLHost>();
            foreach (WOLHost host in CurrentHosts)
			{
                string k = null;
                switch (SortedColumn)
                {
                    case 1:
                        k = host.IPAddress + host.Name + host.Comment + host.MAC;
                        break;
                    case 2:
                        k = host.MAC;
                        break;
                    case 3:
                        k = host.Comment + host.Name + host.IPAddress + host.MAC;
                        break;
                    default:
                        k = host.Name + host.IPAddress + host.Comment + host.MAC;
                        break;

                }
                sortedlist.Add(k, host);
			}

            //Create list
            list = new List<WOLHost>();
            foreach(KeyValuePair<string, WOLHost> pair in sortedlist)
            {
                list.Add(pair.Value);
            }

            //Now display
			if(list.Count>0)
			{
                // Ascending starts before the first entry and descending after the last, because
                // the step below runs before each read. With 3 hosts and SortOrder 1, i goes 3, 2,
                // 1, 0, and the loop stops after index 0.
                int i = (SortOrder == 0) ? -1 : list.Count;
                while (true)
                {
                    i += (SortOrder == 0) ? 1 : -1;
                    WOLHost host = list[i];

					ListViewItem item=new ListViewItem();
					item.Tag=host.GUID;
					item.Text=host.Name;
					item.SubItems.Add(host.IPAddressView);
					item.SubItems.Add(host.MAC);
					item.SubItems.Add(host.Comment);
					// Built-in display types use fixed indexes into the built-in images; any other
					// type uses image 0 or its user type's icon.
					switch(host.DisplayDeviceType)
					{
						case WOLHost.DisplayDeviceTypes.Gateway:
							item.ImageIndex=5;
							break;
						case WOLHost.DisplayDeviceTypes.Printer:
							item.ImageIndex=3;
							break;
						case WOLHost.DisplayDeviceTypes.Scanner:
							item.ImageIndex=4;
							break;
						case WOLHost.DisplayDeviceTypes.Server:
							item.ImageIndex=1;
							break;
						case WOLHost.DisplayDeviceTypes.Workstation:
							item.ImageIndex=2;
							break;
						default:
                            if (host.UserDeviceType == "")
                            {
                                item.ImageIndex = 0;
                            }
                            else
                            {
                                // Device-type icons follow the built-in images in the order that
                                // RebuildTree adds them, so the item takes the icon of its type's
                                // node.
                                foreach (TreeNode n in NodeTypes.Nodes)
                                    if ((string)n.Tag == ":" + host.UserDeviceType) item.ImageIndex = n.ImageIndex;
                            }
							break;
					}

					Hosts.Items.Add(item);
                    // Stops after the last index in the chosen direction, so each host is added
                    // exactly once.
                    if ((SortOrder == 0 && i >= list.Count - 1) || (SortOrder == 1 && i <= 0)) break;
				}
			}
            Hosts.ResumeLayout(true);
			SetOptions();
		}

		/// <summary>
		/// A different column sorts ascending; clicking the same column again flips the order.
		/// </summary>
		private void Hosts_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			if(SortedColumn!=e.Column)
			{
				SortedColumn=e.Column;
				SortOrder=0;
			}
			else
			{
                SortOrder = (SortOrder == 0) ? 1 : 0;
			}
			RebuildList();
		}

		private void Hosts_SelectedIndexChanged(object sender, EventArgs e)
		{
			SetOptions();
		}
		/// <summary>
		/// Edit needs exactly one selected host; delete and wake need at least one. Folder commands
		/// follow CanAddFolder and CanEditFolder for the current tree node, and the Folder menu is
		/// greyed out when neither applies.
		/// </summary>
		private void SetOptions()
		{
			int sel=Hosts.SelectedIndices.Count;
			bool enableHost=(sel>0);
			M_Host_Delete.Enabled=enableHost;
			M_Host_Edit.Enabled=(sel==1);
			M_Host_Wake.Enabled=enableHost;
			
			HostsMenu_Delete.Enabled=enableHost;
			HostsMenu_Edit.Enabled=(sel==1);
			HostsMenu_Wake.Enabled=enableHost;

			M_Folder.Enabled=(CanAddFolder || CanEditFolder);
			M_Folder_Add.Enabled=CanAddFolder;
			M_Folder_Edit.Enabled=CanEditFolder;
			M_Folder_Delete.Enabled=CanEditFolder;

			FolderMenu_Add.Enabled=CanAddFolder;
			FolderMenu_Delete.Enabled=CanEditFolder;
			FolderMenu_Edit.Enabled=CanEditFolder;
		}

		/// <summary>
		/// Saves pending workspace changes and records LastFile, then writes the INI. If that write
		/// fails, Yes retries it, No goes on without it and Cancel stops the exit. CloseWin is set
		/// before Close, so GUI_Closing skips the backup.
		/// </summary>
		private void M_File_Exit_Click(object sender, EventArgs e)
		{
			if(!SaveBefore()) return;
			WOLApp.INI["LastFile"]=(WOLApp.INI["AutoOpen"]=="1")?WOLApp.WORKSPACE.FileName:"";
			while(true)
			{
				if(WOLApp.INI.Save()) break;
                DialogResult dr = MessageBox.Show(Language.GetString("T_ConfigSaveErr1") + "\n\n" + Language.GetString("T_ConfigSaveErr2"), Language.GetString("H_ConfigSaveErr"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                if (dr == DialogResult.Cancel) return;
                if (dr == DialogResult.Yes) continue;
                break;
			}
			CloseWin=true;
            StopSMSService();
			Close();
		}
        /// <summary>
        /// Runs on every close. When the Exit path did not set CloseWin, settings are written to
        /// WOL.ini.backup and, if any host exists, the workspace is written to WOL.dat.backup. The
        /// constructor and GUI_Load pick up that data file on the next start.
        /// </summary>
        private void GUI_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Hide();
            if (CloseWin == false)
            {
                WOLApp.INI.FileName = Path.Combine(Tools.ApplicationFolder, "WOL.ini.backup");
                WOLApp.INI.Save();
                if (WOLApp.WORKSPACE.RootFolder.GetHostsRecursive().Length > 0)
                {
                    WOLApp.WORKSPACE.FileName = Path.Combine(Tools.ApplicationFolder, "WOL.dat.backup");
                    WOLApp.WORKSPACE.Save(true);
                }
            }
        }
        /// <summary>
        /// Opens the bundled HTML help through Process.Start. Any error is shown with its message
        /// instead of being thrown.
        /// </summary>
        private void M_File_Help_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                using (Process pr = new Process())
                {
                    pr.StartInfo.WorkingDirectory = Tools.ApplicationFolder;
                    pr.StartInfo.FileName = Path.Combine(Tools.ApplicationFolder, "WOLT_Mobile_en.html");
                    pr.Start();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Language.GetString("H_HelpOpenErr"), MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
            finally
            {
                GC.Collect();
                Cursor.Current = Cursors.Default;
            }
        }
		#endregion
		#region Tree
		/// <summary>
		/// Rebuilds the folder, workgroup and device type branches from the workspace while the
		/// fixed nodes stay in place. It then reselects NodeAll, whose AfterSelect refills the
		/// list.
		/// </summary>
		private void RebuildTree()
		{
            if (RefreshingTree) return;
            RefreshingTree = true;

			Tree.BeginUpdate();
            Tree.SuspendLayout();
			// The selection is cleared before the branches are emptied. NodeAll is selected again
			// at the end, which refills the list and switches to the list tab.
			Tree.SelectedNode=null;
			NodeRoot.Nodes.Clear();
			NodeWorkGroups.Nodes.Clear();

            // Removes every appended icon from the end back to DefaultSymbolCount. With 11 images
            // and 8 built-ins, indexes 10, 9 and 8 go.
            if (TypeImages.Images.Count > DefaultSymbolCount)
            {
                for (int i = TypeImages.Images.Count - 1; i > DefaultSymbolCount-1; i--)
                {
                    TypeImages.Images.RemoveAt(i);
                }
            }


			foreach(WOLFolder folder in WOLApp.WORKSPACE.RootFolder.Folders)
			{
				AddTreeFolder(NodeRoot,folder);
			}
				
			//WorkGroups
			foreach(string name in WOLApp.WORKSPACE.RootFolder.GetWorkGroups())
			{
				TreeNode wg=new TreeNode();
                wg.ImageIndex=7;
                wg.SelectedImageIndex=7;
				wg.Tag=name;
				wg.Text=name;
				NodeWorkGroups.Nodes.Add(wg);
			}
			
			//Types
			List<TreeNode> TypesToRemove=new List<TreeNode>();
			// Existing user type nodes are kept only if both the workspace and
			// WOLDeviceType.GetDeviceType know the GUID. Kept nodes get a fresh icon appended,
			// because their old one was trimmed above.
			foreach(TreeNode n in NodeTypes.Nodes)
			{
				if(((string)n.Tag).StartsWith(":"))
				{
                    if (WOLApp.WORKSPACE != null)
                    {
                        if (WOLApp.WORKSPACE.RootFolder.GetDeviceType(((string)n.Tag).Substring(1)) == null)
                        {
                            TypesToRemove.Add(n);
                        }
                    }
                    if (!TypesToRemove.Contains(n))
                    {
                        WOLDeviceType dt = WOLDeviceType.GetDeviceType(((string)n.Tag).Substring(1));
                        if (dt == null)
                        {
                            TypesToRemove.Add(n);
                        }
                        else
                        {
                            TypeImages.Images.Add(dt.SmallIcon);
                            n.ImageIndex = TypeImages.Images.Count - 1;
                            n.SelectedImageIndex = TypeImages.Images.Count - 1;
                        }
                    }
                }
			}
			// Removal is done in a second loop, so NodeTypes.Nodes is not changed while it is
			// being enumerated.
			foreach(TreeNode n in TypesToRemove)
			{
				NodeTypes.Nodes.Remove(n);
			}

            if (WOLApp.WORKSPACE != null)
            {
                // An icon is appended for each workspace type, but a node is created only where no
                // node has that ':'-GUID tag yet. A node kept above keeps the icon it was given
                // there.
                foreach (WOLDeviceType type in WOLApp.WORKSPACE.RootFolder.DeviceTypes)
                {
                    TypeImages.Images.Add(type.SmallIcon);
                    if (!ContainsNode(NodeTypes, ":" + type.GUID))
                    {
                        TreeNode tn = new TreeNode();
                        tn.ImageIndex = TypeImages.Images.Count - 1;
                        tn.SelectedImageIndex = TypeImages.Images.Count - 1;
                        tn.Tag = ":" + type.GUID;
                        tn.Text = type.Name;
                        NodeTypes.Nodes.Add(tn);
                    }
                }
             }
            // Default types get an icon and a node only when no node with their tag exists yet.
            foreach (WOLDeviceType type in WOLDeviceType.Defaults)
            {
                if (!ContainsNode(NodeTypes, ":" + type.GUID))
                {
                    TypeImages.Images.Add(type.SmallIcon);
                    TreeNode tn = new TreeNode();
                    tn.ImageIndex = TypeImages.Images.Count - 1;
                    tn.SelectedImageIndex = TypeImages.Images.Count - 1;
                    tn.Tag = ":" + type.GUID;
                    tn.Text = type.Name;
                    NodeTypes.Nodes.Add(tn);
                }
            }

			// Selecting NodeAll triggers Tree_AfterSelect, so the list shows all hosts after every
			// tree rebuild.
			Tree.SelectedNode=NodeAll;
			NodeAll.EnsureVisible();
			NodeRoot.Expand();
			NodeWorkGroups.Expand();
            NodeTypes.Expand();
            Tree.ResumeLayout(true);
			Tree.EndUpdate();
            RefreshingTree=false;
		}
		
		/// <summary>
		/// Adds a node tagged with the folder GUID, then its subfolders below it, depth first. That
		/// GUID is what CurrentFolder and CurrentHosts resolve later.
		/// </summary>
		private void AddTreeFolder(TreeNode node,WOLFolder folder)
		{ 
			TreeNode tn=new TreeNode();
			tn.Tag=folder.GUID;
			tn.Text=folder.Name;
			node.Nodes.Add(tn);
			
			foreach(WOLFolder f in folder.Folders)
			{
				AddTreeFolder(tn,f);
			}
		}
		/// <summary>
		/// Looks only at the direct children of node and compares their tags as strings.
		/// </summary>
		private bool ContainsNode(TreeNode node,string key)
		{
			foreach(TreeNode n in node.Nodes)
			{
				if((string)n.Tag==key)
				{
					return true;
				}
			}
			return false;
		}
        /// <summary>
        /// Every selection change, including the ones RebuildTree makes, refills the list and
        /// brings the list tab to the front.
        /// </summary>
        private void Tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            RebuildList();
            Tabs.SelectedIndex = 1;
            Cursor.Current = Cursors.Default;
        }
		/// <summary>
		/// Asks for confirmation only when the folder or its subfolders hold hosts; an empty folder
		/// is deleted without a prompt.
		/// </summary>
		private void M_Folder_Delete_Click(object sender, EventArgs e)
		{
			int hcount=CurrentFolder.GetHostsRecursive().Length;
			if(hcount>0)
			{
				try
				{
                    if (MessageBox.Show(Language.GetString("T_DeleteFolder") + " (" + hcount.ToString() + " " + Language.GetString("Hosts") + ")?",
                        Language.GetString("H_DeleteFolder"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No) return;
				}
				finally
				{
					GC.Collect();
				}
			}
			Cursor.Current=Cursors.WaitCursor;
			// CurrentFolder is read here, before RebuildTree clears the selection, because
			// afterwards it would return RootFolder.
			CurrentFolder.ParentFolder.RemoveFolder(CurrentFolder);
			RebuildTree();
			SetOptions();
			WOLApp.WORKSPACE.Saved=false;
			Cursor.Current=Cursors.Default;
		}

		/// <summary>
		/// Proposes a folder name that RootFolder.GetFolder does not find, then shows the editor
		/// until the user cancels or picks an unused name. The folder is added below the current
		/// selection.
		/// </summary>
		private void M_Folder_Add_Click(object sender, EventArgs e)
		{
			WOLFolder folder=new WOLFolder();
			string name=Language.GetString("NewFolder");
			if(WOLApp.WORKSPACE.RootFolder.GetFolder(name,WOLFolder.FolderIDTypes.Name)!=null)
			{
				int i=1;
                // Counts up from 1 until a numbered name is free. With the base name and 'name
                // (1)' both taken, i stops at 2 and the proposal becomes 'name (2)'.
                while (WOLApp.WORKSPACE.RootFolder.GetFolder(name + " (" + i.ToString() + ")", WOLFolder.FolderIDTypes.Name) != null) { i++; }
				name+=" ("+i.ToString()+")";
			}
			folder.Name=name;
			try
			{
				Cursor.Current=Cursors.WaitCursor;
				using(FolderEditor fe=new FolderEditor(folder))
				{
					while(true)
					{
						if(fe.ShowDialog()==DialogResult.Cancel)return;
						// The name entered in the editor is checked the same way; a taken name
						// shows a message and the editor opens again.
						if(WOLApp.WORKSPACE.RootFolder.GetFolder(folder.Name,WOLFolder.FolderIDTypes.Name)==null) break;
						MessageBox.Show(Language.GetString("T_FolderExistsAdd"),Language.GetString("H_FolderExistsAdd"),
                            MessageBoxButtons.OK,MessageBoxIcon.Hand,MessageBoxDefaultButton.Button1);
                        fe.DialogResult = DialogResult.Cancel;
					}
					// CurrentFolder is the selected folder, or RootFolder when NodeRoot is
					// selected.
					CurrentFolder.AddFolder(folder);
					RebuildTree();
					SetOptions();
					WOLApp.WORKSPACE.Saved=false;
				}
			}
			finally
			{
				GC.Collect();
				Cursor.Current=Cursors.Default;
			}
		}

		/// <summary>
		/// Renames the selected folder in place through FolderEditor and shows the editor again
		/// while a sibling has the same name. Cancel returns without rebuilding the tree.
		/// </summary>
		private void M_Folder_Edit_Click(object sender, EventArgs e)
		{
			try
			{
				Cursor.Current=Cursors.WaitCursor;
				using(FolderEditor fe=new FolderEditor(CurrentFolder))
				{
                    string name = CurrentFolder.Name;
					while(true)
					{
                        if (fe.ShowDialog() == DialogResult.Cancel) return;
                        // The edited folder matches its own name once, so two matches among its
                        // siblings mean a clash. In that case the old name is restored before the
                        // editor opens again.
                        int equal = 0;
                        foreach (WOLFolder f in CurrentFolder.ParentFolder.Folders)
                        {
                            if (f.Name == CurrentFolder.Name) { equal++; if (equal > 1) break; }
                        }
                        if (equal <= 1) break;
                        CurrentFolder.Name = name;
						MessageBox.Show(Language.GetString("T_FolderExistsEdit"),Language.GetString("H_FolderExistsEdit"),
                            MessageBoxButtons.OK,MessageBoxIcon.Hand,MessageBoxDefaultButton.Button1);
                        fe.DialogResult = DialogResult.Cancel;
					}
					RebuildTree();
					SetOptions();
					WOLApp.WORKSPACE.Saved=false;
				}
			}
			finally
			{
				GC.Collect();
				Cursor.Current=Cursors.Default;
			}
		}
		#endregion

		private void M_About_Click(object sender, EventArgs e)
		{
            try
            {
                using (About ab = new About())
                {
                    ab.ShowDialog();
                }
            }
            finally
            {
                GC.Collect();
            }
		}

		private void M_Host_Popup(object sender, EventArgs e)
		{
			// Opening the Host menu switches to the list tab, where host selection happens.
			Tabs.SelectedIndex=1;
		}

		private void M_Folder_Popup(object sender, EventArgs e)
		{
			// Opening the Folder menu switches to the tree tab.
			Tabs.SelectedIndex=0;
		}

		/// <summary>
		/// Shows the form, tells the splash to close and starts SMS interception. It then restores
		/// a backup left by GUI_Closing, which the constructor skipped on purpose.
		/// </summary>
		private void GUI_Load(object sender, EventArgs e)
		{
			Show();
            if (Program.Splash != null)
            {
                Program.Splash.CloseWin = true;
            }
            RunSMSService();
			Cursor.Current=Cursors.Default;
            // After a successful restore, the backup file is deleted so it is restored only once;
            // a failed delete or a failed restore is logged and reported, and startup goes on.
            if (File.Exists(Path.Combine(Tools.ApplicationFolder, "WOL.dat.backup")))
            {
                try
                {
                    WOLApp.WORKSPACE = new WOLWorkspace(false, Path.Combine(Tools.ApplicationFolder, "WOL.dat.backup"));
                    try
                    {
                        File.Delete(Path.Combine(Tools.ApplicationFolder, "WOL.dat.backup"));
                    }
                    catch (Exception ex)
                    {
                        DEV.Debug(ex.ToString(), DEV.DebugLevel.Exceptions);
                        MessageBox.Show("The backup file could not be deleted:\n\n" + ex.Message, "Error deleting backup file", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    }
                    MessageBox.Show("The last session has been restored.\n\nYou should save the database NOW!", "Restored session", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                }
                catch (Exception ex)
                {
                    DEV.Debug(ex.ToString(), DEV.DebugLevel.Exceptions);
                    MessageBox.Show("The last backed up session could not be restored:\n\n" + ex.Message, "Session restore error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                }
                // Runs whether or not the restore worked. With FileName cleared, the next Save
                // asks for a file name instead of writing to the backup path.
                WOLApp.WORKSPACE.FileName = "";
                RebuildTree();
            }
		}
        /// <summary>
        /// Does nothing unless the SMS option is on. Any running interceptors are stopped first, so
        /// repeated calls do not stack them, and a failure to create one is only logged.
        /// </summary>
        public void RunSMSService()
        {
            if (WOLApp.INI["SMS"] == "1")
            {
                if (SMSServiceRunning)
                {
                    StopSMSService();
                }
                // Without a stored password no interceptor is created, and SMSServiceRunning stays
                // false.
                if (WOLApp.INI["SMSPwd"] == "")
                {
                    return;
                }

                // With SMSDelete set, matched messages are removed after the notification;
                // otherwise they stay in the inbox.
                InterceptionAction act = (WOLApp.INI["SMSDelete"] == "1")?InterceptionAction.NotifyAndDelete:InterceptionAction.Notify;
                try
                {
                    MI = new MessageInterceptor(act);
                    // Only messages that start with the password and a space are taken (and
                    // deleted, with SMSDelete set); every other message stays in the inbox.
                    MI.MessageCondition = new MessageCondition();
                    MI.MessageCondition.CaseSensitive = true;
                    MI.MessageCondition.ComparisonType = MessagePropertyComparisonType.StartsWith;
                    MI.MessageCondition.ComparisonValue = WOLApp.Crypter.Decrypt(WOLApp.INI["SMSPwd"]) + " ";
                    MI.MessageCondition.Property = MessageProperty.Body;
                    MI.MessageReceived += new MessageInterceptorEventHandler(MI_MessageReceived);
                }
                catch (Exception ex)
                {
                    DEV.Debug(ex.ToString(), DEV.DebugLevel.Exceptions);
                }
                try
                {
                    // MR registers an application launcher under SMSSERVICENAME, so the system can
                    // start the program for a matching message. MS then reattaches to that
                    // registration by ID and routes its messages to the same handler as MI.
                    MR = new MessageInterceptor(act);
                    MR.MessageCondition = new MessageCondition();
                    MR.MessageCondition.CaseSensitive = true;
                    MR.MessageCondition.ComparisonType = MessagePropertyComparisonType.EndsWith;
                    MR.MessageCondition.ComparisonValue = WOLApp.Crypter.Decrypt(WOLApp.INI["SMSPwd"]) + " r";
                    MR.MessageCondition.Property = MessageProperty.Body;
                    MR.EnableApplicationLauncher(SMSSERVICENAME);

                    MS = new MessageInterceptor(SMSSERVICENAME);
                    MS.MessageReceived += new MessageInterceptorEventHandler(MI_MessageReceived);
                }
                catch (Exception ex)
                {
                    DEV.Debug(ex.ToString(), DEV.DebugLevel.Exceptions);
                }
            }
        }
        /// <summary>
        /// Detaches and disposes each interceptor in its own try block and logs any failure. Each
        /// field is set to null in finally, so one failure does not stop the others and later calls
        /// see the service as stopped. MR's launcher is disabled before disposal.
        /// </summary>
        public void StopSMSService()
        {
            if (!SMSServiceRunning) return;
            if (MI != null)
            {
                try
                {
                    MI.MessageReceived -= new MessageInterceptorEventHandler(Program.GUI.MI_MessageReceived);
                    MI.Dispose();
                }
                catch (Exception ex)
                {
                    DEV.Debug(ex.ToString(), DEV.DebugLevel.Exceptions);
                }
                finally
                {
                    MI = null;
                }
            }
            if (MR != null)
            {
                try
                {
                    MR.DisableApplicationLauncher();
                    MR.MessageReceived -= new MessageInterceptorEventHandler(Program.GUI.MI_MessageReceived);
                    MR.Dispose();
                    
                }
                catch (Exception ex)
                {
                    DEV.Debug(ex.ToString(), DEV.DebugLevel.Exceptions);
                }
                finally
                {
                    MR = null;
                }
            }
            if (MS != null)
            {
                try
                {
                    MS.MessageReceived -= new MessageInterceptorEventHandler(Program.GUI.MI_MessageReceived);
                    MS.Dispose();
                }
                catch (Exception ex)
                {
                    DEV.Debug(ex.ToString(), DEV.DebugLevel.Exceptions);
                }
                finally
                {
                    MS = null;
                }
            }
        }
        /// <summary>
        /// Shared by MI and MS. It ignores non-SMS items, messages already marked read, and bodies
        /// that do not start with the decrypted password and a space; every failure is logged
        /// instead of thrown. A matching message opens the SMS dialog, and a Cancel result there
        /// runs the full Exit path.
        /// </summary>
        public void MI_MessageReceived(object sender, MessageInterceptorEventArgs e) 
        { 
            try
            {
                SmsMessage msg;
                msg = e.Message as SmsMessage;
                if (msg == null)
                {
                    DEV.Debug("Received NULL message", DEV.DebugLevel.Dev);
                    return;
                }
                DEV.Debug("Received SMS from " + msg.From, DEV.DebugLevel.Dev);
                if (msg.Read)
                {
                    DEV.Debug("Received already handled message", DEV.DebugLevel.Dev);
                    return;
                }
                // The password is read again here because the settings may have changed since the
                // interceptors were created.
                if (WOLApp.INI["SMSPwd"] == "")
                {
                    DEV.Debug("No password has been defined for SMS", DEV.DebugLevel.Exceptions);
                    return;
                }
                try
                {
                    if (!msg.Body.StartsWith(WOLApp.Crypter.Decrypt(WOLApp.INI["SMSPwd"]) + " "))
                    {
                        DEV.Debug("Message not authorized", DEV.DebugLevel.Dev);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    DEV.Debug("Authorize error: " + ex.Message, DEV.DebugLevel.Exceptions);
                    return;
                }

                Cursor.Current = Cursors.WaitCursor;

                using (SMS sms = new SMS(msg))
                {
                    if (sms.ShowDialog() == DialogResult.Cancel)
                    {
                        M_File_Exit_Click(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                DEV.Debug(ex.ToString(), DEV.DebugLevel.Exceptions);
            }
            finally
            {
                GC.Collect();
                Cursor.Current = Cursors.Default;
            }
        }
		/// <summary>
		/// Opens the wake up editor as a modal dialog; nothing in the workspace is marked changed
		/// here.
		/// </summary>
		private void M_Host_WakeEditor_Click(object sender, EventArgs e)
		{
            using (WakeUpEditor we = new WakeUpEditor())
            {
                we.ShowDialog();
            }
            GC.Collect();
		}
        /// <summary>
        /// Acts only when the dialog was not canceled. Remove sets the password to null; otherwise
        /// the text of iPwdA becomes the RootFolder password. Either way the workspace is marked
        /// unsaved.
        /// </summary>
        private void M_File_Password_Click(object sender, EventArgs e)
        {
            using (PasswordEditor pe = new PasswordEditor())
            {
                pe.ShowDialog();
                if (!pe.Canceled)
                {
                    if (pe.Remove)
                    {
                        WOLApp.WORKSPACE.RootFolder.Password = null;
                    }
                    else
                    {
                        WOLApp.WORKSPACE.RootFolder.Password = pe.iPwdA.Text;
                    }
                    WOLApp.WORKSPACE.Saved = false;
                }
            }
            GC.Collect();
        }

		/// <summary>
		/// Disposes the designer's component container, if there is one, before the base form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Creates the controls and the fixed tree: Local with All, Workgroups, Device types
		/// (holding the six built-in type nodes) and Saved hosts, in the order the node getters and
		/// SetLanguage rely on. The eight images added here are the built-in icons at indexes 0 to
		/// 7; tree nodes default to icon 6, and workgroup nodes use 7.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GUI));
			System.Windows.Forms.TreeNode nodeLocal = new System.Windows.Forms.TreeNode("Local");
			System.Windows.Forms.TreeNode nodeAll = new System.Windows.Forms.TreeNode("All saved hosts");
			System.Windows.Forms.TreeNode nodeWorkGroups = new System.Windows.Forms.TreeNode("Workgroups");
			System.Windows.Forms.TreeNode nodeTypes = new System.Windows.Forms.TreeNode("Device types");
			System.Windows.Forms.TreeNode nodeWorkstation = new System.Windows.Forms.TreeNode("Workstation");
			System.Windows.Forms.TreeNode nodeServer = new System.Windows.Forms.TreeNode("Servers");
			System.Windows.Forms.TreeNode nodeGateway = new System.Windows.Forms.TreeNode("Gateway");
			System.Windows.Forms.TreeNode nodePrinter = new System.Windows.Forms.TreeNode("Printer");
			System.Windows.Forms.TreeNode nodeScanner = new System.Windows.Forms.TreeNode("Scanner");
			System.Windows.Forms.TreeNode nodeOthers = new System.Windows.Forms.TreeNode("Others");
			System.Windows.Forms.TreeNode nodeSaved = new System.Windows.Forms.TreeNode("Saved hosts");
			this.MainMenu = new System.Windows.Forms.MainMenu();
			this.M_File = new System.Windows.Forms.MenuItem();
			this.M_File_Exit = new System.Windows.Forms.MenuItem();
			this.M_File_Settings = new System.Windows.Forms.MenuItem();
			this.M_File_Password = new System.Windows.Forms.MenuItem();
			this.M_File_Help = new System.Windows.Forms.MenuItem();
			this.M_File_New = new System.Windows.Forms.MenuItem();
			this.M_File_Open = new System.Windows.Forms.MenuItem();
			this.M_File_SaveAs = new System.Windows.Forms.MenuItem();
			this.M_File_Save = new System.Windows.Forms.MenuItem();
			this.M_Host = new System.Windows.Forms.MenuItem();
			this.M_Host_Delete = new System.Windows.Forms.MenuItem();
			this.M_Host_Add = new System.Windows.Forms.MenuItem();
			this.M_Host_Edit = new System.Windows.Forms.MenuItem();
			this.M_Host_Wake = new System.Windows.Forms.MenuItem();
			this.M_Host_WakeEditor = new System.Windows.Forms.MenuItem();
			this.M_Folder = new System.Windows.Forms.MenuItem();
			this.M_Folder_Delete = new System.Windows.Forms.MenuItem();
			this.M_Folder_Add = new System.Windows.Forms.MenuItem();
			this.M_Folder_Edit = new System.Windows.Forms.MenuItem();
			this.M_About = new System.Windows.Forms.MenuItem();
			this.Hosts = new System.Windows.Forms.ListView();
			this.cName = new System.Windows.Forms.ColumnHeader();
			this.cIP = new System.Windows.Forms.ColumnHeader();
			this.cMAC = new System.Windows.Forms.ColumnHeader();
			this.cComment = new System.Windows.Forms.ColumnHeader();
			this.HostsMenu = new System.Windows.Forms.ContextMenu();
			this.HostsMenu_Wake = new System.Windows.Forms.MenuItem();
			this.HostsMenu_Edit = new System.Windows.Forms.MenuItem();
			this.HostsMenu_Add = new System.Windows.Forms.MenuItem();
			this.HostsMenu_Delete = new System.Windows.Forms.MenuItem();
			this.TypeImages = new System.Windows.Forms.ImageList();
			this.ofd = new System.Windows.Forms.OpenFileDialog();
			this.sfd = new System.Windows.Forms.SaveFileDialog();
			this.Tree = new System.Windows.Forms.TreeView();
			this.FolderMenu = new System.Windows.Forms.ContextMenu();
			this.FolderMenu_Delete = new System.Windows.Forms.MenuItem();
			this.FolderMenu_Add = new System.Windows.Forms.MenuItem();
			this.FolderMenu_Edit = new System.Windows.Forms.MenuItem();
			this.Tabs = new System.Windows.Forms.TabControl();
			this.tFolder = new System.Windows.Forms.TabPage();
			this.tList = new System.Windows.Forms.TabPage();
			this.Tabs.SuspendLayout();
			this.tFolder.SuspendLayout();
			this.tList.SuspendLayout();
			this.SuspendLayout();
			// 
			// MainMenu
			// 
			this.MainMenu.MenuItems.Add(this.M_File);
			this.MainMenu.MenuItems.Add(this.M_Host);
			this.MainMenu.MenuItems.Add(this.M_Folder);
			this.MainMenu.MenuItems.Add(this.M_About);
			// 
			// M_File
			// 
			this.M_File.MenuItems.Add(this.M_File_Exit);
			this.M_File.MenuItems.Add(this.M_File_Settings);
			this.M_File.MenuItems.Add(this.M_File_Password);
			this.M_File.MenuItems.Add(this.M_File_Help);
			this.M_File.MenuItems.Add(this.M_File_New);
			this.M_File.MenuItems.Add(this.M_File_Open);
			this.M_File.MenuItems.Add(this.M_File_SaveAs);
			this.M_File.MenuItems.Add(this.M_File_Save);
			this.M_File.Text = "File";
			// 
			// M_File_Exit
			// 
			this.M_File_Exit.Text = "Exit";
			this.M_File_Exit.Click += new System.EventHandler(this.M_File_Exit_Click);
			// 
			// M_File_Settings
			// 
			this.M_File_Settings.Text = "Settings";
			this.M_File_Settings.Click += new System.EventHandler(this.M_File_Settings_Click);
			// 
			// M_File_Password
			// 
			this.M_File_Password.Text = "Password";
			this.M_File_Password.Click += new System.EventHandler(this.M_File_Password_Click);
			// 
			// M_File_Help
			// 
			this.M_File_Help.Text = "Help";
			this.M_File_Help.Click += new System.EventHandler(this.M_File_Help_Click);
			// 
			// M_File_New
			// 
			this.M_File_New.Text = "New";
			this.M_File_New.Click += new System.EventHandler(this.M_File_New_Click);
			// 
			// M_File_Open
			// 
			this.M_File_Open.Text = "Open";
			this.M_File_Open.Click += new System.EventHandler(this.M_File_Open_Click);
			// 
			// M_File_SaveAs
			// 
			this.M_File_SaveAs.Text = "Save as...";
			this.M_File_SaveAs.Click += new System.EventHandler(this.M_File_SaveAs_Click);
			// 
			// M_File_Save
			// 
			this.M_File_Save.Text = "Save";
			this.M_File_Save.Click += new System.EventHandler(this.M_File_Save_Click);
			// 
			// M_Host
			// 
			this.M_Host.MenuItems.Add(this.M_Host_Delete);
			this.M_Host.MenuItems.Add(this.M_Host_Add);
			this.M_Host.MenuItems.Add(this.M_Host_Edit);
			this.M_Host.MenuItems.Add(this.M_Host_Wake);
			this.M_Host.MenuItems.Add(this.M_Host_WakeEditor);
			this.M_Host.Text = "Host";
			this.M_Host.Popup += new System.EventHandler(this.M_Host_Popup);
			// 
			// M_Host_Delete
			// 
			this.M_Host_Delete.Text = "Delete";
			this.M_Host_Delete.Click += new System.EventHandler(this.M_Host_Delete_Click);
			// 
			// M_Host_Add
			// 
			this.M_Host_Add.Text = "Add";
			this.M_Host_Add.Click += new System.EventHandler(this.M_Host_Add_Click);
			// 
			// M_Host_Edit
			// 
			this.M_Host_Edit.Text = "Edit";
			this.M_Host_Edit.Click += new System.EventHandler(this.M_Host_Edit_Click);
			// 
			// M_Host_Wake
			// 
			this.M_Host_Wake.Text = "Wake up";
			this.M_Host_Wake.Click += new System.EventHandler(this.M_Host_Wake_Click);
			// 
			// M_Host_WakeEditor
			// 
			this.M_Host_WakeEditor.Text = "Wake up editor";
			this.M_Host_WakeEditor.Click += new System.EventHandler(this.M_Host_WakeEditor_Click);
			// 
			// M_Folder
			// 
			this.M_Folder.Enabled = false;
			this.M_Folder.MenuItems.Add(this.M_Folder_Delete);
			this.M_Folder.MenuItems.Add(this.M_Folder_Add);
			this.M_Folder.MenuItems.Add(this.M_Folder_Edit);
			this.M_Folder.Text = "Folder";
			this.M_Folder.Popup += new System.EventHandler(this.M_Folder_Popup);
			// 
			// M_Folder_Delete
			// 
			this.M_Folder_Delete.Text = "Delete";
			this.M_Folder_Delete.Click += new System.EventHandler(this.M_Folder_Delete_Click);
			// 
			// M_Folder_Add
			// 
			this.M_Folder_Add.Text = "Add";
			this.M_Folder_Add.Click += new System.EventHandler(this.M_Folder_Add_Click);
			// 
			// M_Folder_Edit
			// 
			this.M_Folder_Edit.Text = "Edit";
			this.M_Folder_Edit.Click += new System.EventHandler(this.M_Folder_Edit_Click);
			// 
			// M_About
			// 
			this.M_About.Text = "About";
			this.M_About.Click += new System.EventHandler(this.M_About_Click);
			// 
			// Hosts
			// 
			this.Hosts.Columns.Add(this.cName);
			this.Hosts.Columns.Add(this.cIP);
			this.Hosts.Columns.Add(this.cMAC);
			this.Hosts.Columns.Add(this.cComment);
			this.Hosts.ContextMenu = this.HostsMenu;
			this.Hosts.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Hosts.FullRowSelect = true;
			this.Hosts.Location = new System.Drawing.Point(0, 0);
			this.Hosts.Name = "Hosts";
			this.Hosts.Size = new System.Drawing.Size(240, 245);
			this.Hosts.SmallImageList = this.TypeImages;
			this.Hosts.TabIndex = 0;
			this.Hosts.View = System.Windows.Forms.View.Details;
			this.Hosts.SelectedIndexChanged += new System.EventHandler(this.Hosts_SelectedIndexChanged);
			this.Hosts.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.Hosts_ColumnClick);
			// 
			// cName
			// 
			this.cName.Text = "Host";
			this.cName.Width = 200;
			// 
			// cIP
			// 
			this.cIP.Text = "IP";
			this.cIP.Width = 150;
			// 
			// cMAC
			// 
			this.cMAC.Text = "MAC";
			this.cMAC.Width = 170;
			// 
			// cComment
			// 
			this.cComment.Text = "Comment";
			this.cComment.Width = 120;
			// 
			// HostsMenu
			// 
			this.HostsMenu.MenuItems.Add(this.HostsMenu_Wake);
			this.HostsMenu.MenuItems.Add(this.HostsMenu_Edit);
			this.HostsMenu.MenuItems.Add(this.HostsMenu_Add);
			this.HostsMenu.MenuItems.Add(this.HostsMenu_Delete);
			// 
			// HostsMenu_Wake
			// 
			this.HostsMenu_Wake.Text = "Wake up";
			this.HostsMenu_Wake.Click += new System.EventHandler(this.M_Host_Wake_Click);
			// 
			// HostsMenu_Edit
			// 
			this.HostsMenu_Edit.Text = "Edit";
			this.HostsMenu_Edit.Click += new System.EventHandler(this.M_Host_Edit_Click);
			// 
			// HostsMenu_Add
			// 
			this.HostsMenu_Add.Text = "Add";
			this.HostsMenu_Add.Click += new System.EventHandler(this.M_Host_Add_Click);
			// 
			// HostsMenu_Delete
			// 
			this.HostsMenu_Delete.Text = "Delete";
			this.HostsMenu_Delete.Click += new System.EventHandler(this.M_Host_Delete_Click);
			this.TypeImages.Images.Clear();
			this.TypeImages.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
			this.TypeImages.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
			this.TypeImages.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
			this.TypeImages.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
			this.TypeImages.Images.Add(((System.Drawing.Image)(resources.GetObject("resource4"))));
			this.TypeImages.Images.Add(((System.Drawing.Image)(resources.GetObject("resource5"))));
			this.TypeImages.Images.Add(((System.Drawing.Image)(resources.GetObject("resource6"))));
			this.TypeImages.Images.Add(((System.Drawing.Image)(resources.GetObject("resource7"))));
			// 
			// ofd
			// 
			this.ofd.Filter = "WOLT files (*.dat)|*.dat";
			// 
			// sfd
			// 
			this.sfd.Filter = "WOLT files (*.dat)|*.dat";
			// 
			// Tree
			// 
			this.Tree.ContextMenu = this.FolderMenu;
			this.Tree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Tree.ImageIndex = 6;
			this.Tree.ImageList = this.TypeImages;
			this.Tree.Location = new System.Drawing.Point(0, 0);
			this.Tree.Name = "Tree";
			nodeAll.Tag = "ALL";
			nodeAll.Text = "All saved hosts";
			nodeWorkGroups.Tag = "GROUPS";
			nodeWorkGroups.Text = "Workgroups";
			nodeWorkstation.ImageIndex = 2;
			nodeWorkstation.SelectedImageIndex = 2;
			nodeWorkstation.Tag = "WORKSTATION";
			nodeWorkstation.Text = "Workstation";
			nodeServer.ImageIndex = 1;
			nodeServer.SelectedImageIndex = 1;
			nodeServer.Tag = "SERVER";
			nodeServer.Text = "Servers";
			nodeGateway.ImageIndex = 5;
			nodeGateway.SelectedImageIndex = 5;
			nodeGateway.Tag = "GATEWAY";
			nodeGateway.Text = "Gateway";
			nodePrinter.ImageIndex = 3;
			nodePrinter.SelectedImageIndex = 3;
			nodePrinter.Tag = "PRINTER";
			nodePrinter.Text = "Printer";
			nodeScanner.ImageIndex = 4;
			nodeScanner.SelectedImageIndex = 4;
			nodeScanner.Tag = "SCANNER";
			nodeScanner.Text = "Scanner";
			nodeOthers.ImageIndex = 0;
			nodeOthers.SelectedImageIndex = 0;
			nodeOthers.Tag = "OTHERS";
			nodeOthers.Text = "Others";
			nodeTypes.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
				nodeWorkstation,
				nodeServer,
				nodeGateway,
				nodePrinter,
				nodeScanner,
				nodeOthers});
			nodeTypes.Tag = "TYPES";
			nodeTypes.Text = "Device types";
			nodeSaved.Text = "Saved hosts";
			nodeLocal.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
				nodeAll,
				nodeWorkGroups,
				nodeTypes,
				nodeSaved});
			nodeLocal.Tag = "LOCAL";
			nodeLocal.Text = "Local";
			this.Tree.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
				nodeLocal});
			this.Tree.SelectedImageIndex = 6;
			this.Tree.ShowRootLines = false;
			this.Tree.Size = new System.Drawing.Size(240, 245);
			this.Tree.TabIndex = 1;
			this.Tree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.Tree_AfterSelect);
			// 
			// FolderMenu
			// 
			this.FolderMenu.MenuItems.Add(this.FolderMenu_Delete);
			this.FolderMenu.MenuItems.Add(this.FolderMenu_Add);
			this.FolderMenu.MenuItems.Add(this.FolderMenu_Edit);
			// 
			// FolderMenu_Delete
			// 
			this.FolderMenu_Delete.Text = "Delete";
			this.FolderMenu_Delete.Click += new System.EventHandler(this.M_Folder_Delete_Click);
			// 
			// FolderMenu_Add
			// 
			this.FolderMenu_Add.Text = "Add";
			this.FolderMenu_Add.Click += new System.EventHandler(this.M_Folder_Add_Click);
			// 
			// FolderMenu_Edit
			// 
			this.FolderMenu_Edit.Text = "Edit";
			this.FolderMenu_Edit.Click += new System.EventHandler(this.M_Folder_Edit_Click);
			// 
			// Tabs
			// 
			this.Tabs.Controls.Add(this.tFolder);
			this.Tabs.Controls.Add(this.tList);
			this.Tabs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Tabs.Location = new System.Drawing.Point(0, 0);
			this.Tabs.Name = "Tabs";
			this.Tabs.SelectedIndex = 0;
			this.Tabs.Size = new System.Drawing.Size(240, 268);
			this.Tabs.TabIndex = 2;
			// 
			// tFolder
			// 
			this.tFolder.Controls.Add(this.Tree);
			this.tFolder.Location = new System.Drawing.Point(0, 0);
			this.tFolder.Name = "tFolder";
			this.tFolder.Size = new System.Drawing.Size(240, 245);
			this.tFolder.Text = "Folder";
			// 
			// tList
			// 
			this.tList.Controls.Add(this.Hosts);
			this.tList.Location = new System.Drawing.Point(0, 0);
			this.tList.Name = "tList";
			this.tList.Size = new System.Drawing.Size(240, 245);
			this.tList.Text = "List";
			// 
			// GUI
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.Tabs);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.MainMenu;
			this.Name = "GUI";
			this.Text = "WOLT BETA";
			this.Load += new System.EventHandler(this.GUI_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.GUI_Closing);
			this.Tabs.ResumeLayout(false);
			this.tFolder.ResumeLayout(false);
			this.tList.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
    }
}
