/*
 * Drives the main window's host and folder menu commands and then checks both the workspace model
 * and the host list the window shows. Edit builds the handler for the host editor, while Node and
 * Select walk and select the tree the way a click would. The tests rely on the tree layout their
 * assertions show: under Local, node 0 lists every host, node 1 the workgroups, node 2 the device
 * types and node 3 the folders. Each test calls Start first, so WOLApp.WORKSPACE belongs to a
 * newly shown window.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace WOL.Tests
{
    /// <summary>
    /// Hosts, folders and the tree's filters, from the main window's menus.
    /// </summary>
    public class HostJobs : ProgramTest
    {
        /// <summary>
        /// Fills the host editor as a user does and presses Save.
        /// </summary>
        private static Action<Form> Edit(string name, string mac, string ip, string group, string folder, string type)
        {
            // Name, MAC, IP and workgroup are always passed on, so an empty string clears that
            // field. Folder and type are set only when not null, so null keeps whatever the editor
            // already shows.
            return f =>
            {
                Ui.Type(f, "iName", name);
                Ui.Type(f, "iMAC", mac);
                Ui.Type(f, "iIP", ip);
                Ui.Type(f, "iWorkGroup", group);
                if (folder != null) Ui.Field<ComboBox>(f, "iFolder").SelectedItem = folder;
                if (type != null) Ui.Field<ComboBox>(f, "iType").SelectedItem = type;
                Ui.Click(f, "M_Save");
            };
        }

        /// <summary>
        /// Only the direct children of parent are searched, and Text must match exactly, case
        /// included; that is why the workgroup typed as "Lab" is looked up as "LAB". A missing node
        /// throws instead of returning null, so the test fails at that line.
        /// </summary>
        private TreeNode Node(TreeNode parent, string text)
        {
            foreach (TreeNode n in parent.Nodes)
                if (n.Text == text) return n;
            throw new Exception("no node " + text);
        }

        private void Select(TreeNode node)
        {
            Tree.SelectedNode = node;
            // Pumping messages lets the tree's selection handling refill the host list before the
            // test reads it.
            Application.DoEvents();
        }

        [Fact]
        public void HostsAreAddedRefusedOnATakenMACEditedMovedAndDeleted()
        {
            Start();
            WOLApp.WORKSPACE.RootFolder.AddFolder(new WOLFolder(null, "Office"));
            // The type "Servers" must come out as IsServer, and adding a host must mark the
            // workspace as unsaved.
            using (new Ui(Edit("pc1", "00:11:22:33:44:55", "192.168.0.5", "Home", "Office", "Servers")))
                Ui.Click(Gui, "M_Host_Add");
            WOLHost h = WOLApp.WORKSPACE.RootFolder.GetHost("pc1", WOLHost.HostIDTypes.Name);
            Assert.Equal("Office", h.FullFolderName);
            Assert.Equal("192.168.0.5", h.IPAddress);
            Assert.True(h.IsServer);
            Assert.Equal(new string[] { "pc1" }, Listed());
            Assert.False(WOLApp.WORKSPACE.Saved);

            Ui ui;
            // This reuses pc1's MAC. The expected sequence is the "MAC exists" message and then
            // the host editor again, which is cancelled, so the workspace still holds only pc1.
            using (ui = new Ui(Edit("pc2", "00:11:22:33:44:55", "", "", null, null), Ui.Press(DialogResult.OK), f => Ui.Click(f, "M_Cancel")))
                Ui.Click(Gui, "M_Host_Add");
            Assert.Equal("MessageBoxForm: MAC exists", ui.Seen[1]);
            Assert.Equal("HostEditor: Host", ui.Seen[2]);
            Assert.Single(WOLApp.WORKSPACE.RootFolder.GetHostsRecursive());

            SelectHosts("pc1");
            // Choosing "(No folder)" moves pc1 from Office into the root folder. The MAC changes
            // only in its last byte, so a host's own MAC does not count as taken.
            using (new Ui(Edit("pc1", "00:11:22:33:44:56", "192.168.0.6", "Home", "(No folder)", null)))
                Ui.Click(Gui, "M_Host_Edit");
            Assert.Same(WOLApp.WORKSPACE.RootFolder, h.Folder);
            Assert.Contains(h, WOLApp.WORKSPACE.RootFolder.Hosts);
            Assert.Empty(WOLApp.WORKSPACE.RootFolder.GetFolder("Office", WOLFolder.FolderIDTypes.Name).Hosts);
            Assert.Equal("192.168.0.6", h.IPAddress);

            // Another host's MAC in lower case is refused, and Cancel then leaves the host as it was.
            WOLApp.WORKSPACE.RootFolder.AddHost(Host("pc2", "00:11:22:33:44:AA", 1));
            // A comment, a folder move and a taken MAC are typed before the refused save, and none
            // of them may reach the host, so nothing is written until a save passes the check.
            SelectHosts("pc1");
            using (ui = new Ui(f =>
            {
                Ui.Type(f, "iComment", "changed");
                Ui.Field<ComboBox>(f, "iFolder").SelectedItem = "Office";
                Ui.Type(f, "iMAC", "00:11:22:33:44:aa");
                Ui.Click(f, "M_Save");
            }, Ui.Press(DialogResult.OK), f => Ui.Click(f, "M_Cancel")))
                Ui.Click(Gui, "M_Host_Edit");
            Assert.Equal("MessageBoxForm: MAC exists", ui.Seen[1]);
            Assert.Equal("", h.Comment);
            Assert.Equal("00:11:22:33:44:56", h.MAC);
            Assert.Same(WOLApp.WORKSPACE.RootFolder, h.Folder);

            SelectHosts("pc1");
            // Answering Yes removes pc1 from the model and from the list, while pc2 stays in both.
            using (new Ui(Ui.Press(DialogResult.Yes)))
                Ui.Click(Gui, "M_Host_Delete");
            Assert.Single(WOLApp.WORKSPACE.RootFolder.GetHostsRecursive());
            Assert.Equal(new string[] { "pc2" }, Listed());
        }

        [Fact]
        public void TheHostEditorSavesOnlyValidInput()
        {
            Start();
            // The four snapshots are: a name with a space; a valid name with a five-byte MAC; an
            // unseparated MAC with 300 in the last octet of the IP; and an IPv6 address. Only the
            // last of these may enable Save.
            bool[] enabled = new bool[4];
            using (new Ui(f =>
            {
                MenuItem save = Ui.Field<MenuItem>(f, "M_Save");
                Ui.Type(f, "iName", "pc 1");
                Ui.Type(f, "iMAC", "00:11:22:33:44:55");
                enabled[0] = save.Enabled;
                Ui.Type(f, "iName", "pc1");
                Ui.Type(f, "iMAC", "00:11:22:33:44");
                enabled[1] = save.Enabled;
                Ui.Type(f, "iMAC", "001122334455");
                Ui.Type(f, "iIP", "192.168.0.300");
                enabled[2] = save.Enabled;
                Ui.Type(f, "iIP", "fe80::1");
                enabled[3] = save.Enabled;
                Ui.Click(f, "M_Cancel");
            }))
                Ui.Click(Gui, "M_Host_Add");
            Assert.Equal(new bool[] { false, false, false, true }, enabled);
        }

        [Fact]
        public void FoldersGetFreeNamesRefuseASiblingsNameAndAskBeforeDeletingHosts()
        {
            Start();
            // Node 3 is the folder branch. Adding twice while it is selected must give "New
            // folder" and then "New folder (1)", so a taken default name gets a counter.
            Select(Local.Nodes[3]);
            using (new Ui(f => Ui.Click(f, "M_Save")))
                Ui.Click(Gui, "M_Folder_Add");
            Select(Local.Nodes[3]);
            using (new Ui(f => Ui.Click(f, "M_Save")))
                Ui.Click(Gui, "M_Folder_Add");
            Assert.Equal("New folder", Local.Nodes[3].Nodes[0].Text);
            Assert.Equal("New folder (1)", Local.Nodes[3].Nodes[1].Text);

            Select(Local.Nodes[3].Nodes[1]);
            Ui ui;
            // Renaming the second folder to its sibling's name must bring "Folder exists" and
            // leave the editor open, and the following "Lab" is then accepted.
            using (ui = new Ui(f => { Ui.Type(f, "iName", "New folder"); Ui.Click(f, "M_Save"); }, Ui.Press(DialogResult.OK),
                f => { Ui.Type(f, "iName", "Lab"); Ui.Click(f, "M_Save"); }))
                Ui.Click(Gui, "M_Folder_Edit");
            Assert.Equal("MessageBoxForm: Folder exists", ui.Seen[1]);
            Assert.Equal("Lab", Local.Nodes[3].Nodes[1].Text);

            WOLFolder lab = WOLApp.WORKSPACE.RootFolder.GetFolder("Lab", WOLFolder.FolderIDTypes.Name);
            lab.AddHost(Host("pc1", "00:11:22:33:44:55", 1));
            Select(Local.Nodes[3].Nodes[1]);
            // Lab now holds pc1, so deleting it must ask first. No keeps both folders, and Yes
            // removes Lab together with its host.
            using (ui = new Ui(Ui.Press(DialogResult.No)))
                Ui.Click(Gui, "M_Folder_Delete");
            Assert.Equal("MessageBoxForm: Delete folder", ui.Seen[0]);
            Assert.Equal(2, WOLApp.WORKSPACE.RootFolder.Folders.Count);
            Select(Local.Nodes[3].Nodes[1]);
            using (new Ui(Ui.Press(DialogResult.Yes)))
                Ui.Click(Gui, "M_Folder_Delete");
            Assert.Single(WOLApp.WORKSPACE.RootFolder.Folders);
            Assert.Empty(WOLApp.WORKSPACE.RootFolder.GetHostsRecursive());
        }

        [Fact]
        public void TheTreeFiltersTheListAndTheListSortsByTheClickedColumn()
        {
            // Phone is written into the settings before Start, so the window finds it when it
            // starts. Camera is added to the workspace's own DeviceTypes afterwards.
            WOLDeviceType phone = new WOLDeviceType();
            phone.Name = "Phone";
            WOLApp.INI["DeviceType_" + phone.GUID] = ((IObjectSerializable)phone).GetData();
            Start();
            WOLDeviceType camera = new WOLDeviceType();
            camera.Name = "Camera";
            WOLApp.WORKSPACE.RootFolder.DeviceTypes.Add(camera);
            WOLFolder office = new WOLFolder(null, "Office");
            WOLApp.WORKSPACE.RootFolder.AddFolder(office);
            WOLHost a = Host("a", "00:11:22:33:44:01", 1);
            a.DeviceType = "SERVER";
            a.IPAddresses.Add("10.0.0.3");
            WOLHost b = Host("b", "00:11:22:33:44:02", 1);
            b.UserDeviceType = phone.GUID;
            b.IPAddresses.Add("10.0.0.2");
            WOLHost c = Host("c", "00:11:22:33:44:03", 1);
            c.UserDeviceType = camera.GUID;
            c.IPAddresses.Add("10.0.0.1");
            WOLApp.WORKSPACE.RootFolder.AddHost(a);
            WOLApp.WORKSPACE.RootFolder.AddHost(b);
            office.AddHost(c);
            // A host added with a new workgroup gets its node at once.
            using (new Ui(Edit("d", "00:11:22:33:44:04", "", "Office", null, null)))
                Ui.Click(Gui, "M_Host_Add");
            // The tree is rebuilt between the two adds, so the "Lab" node checked below can only
            // come from the add itself.
            Ui.Call(Gui, "RebuildTree");
            using (new Ui(Edit("e", "00:11:22:33:44:05", "", "Lab", null, null)))
                Ui.Click(Gui, "M_Host_Add");

            // Expected filters: "Others" holds d and e, which have no type. The folder root shows
            // a, b, d and e, because c sits in Office. A listed host takes the image of its type
            // node.
            Select(Local.Nodes[0]);
            Assert.Equal(new string[] { "a", "b", "c", "d", "e" }, Listed());
            Select(Node(Local.Nodes[1], "LAB"));
            Assert.Equal(new string[] { "e" }, Listed());
            Select(Node(Local.Nodes[1], "OFFICE"));
            Assert.Equal(new string[] { "d" }, Listed());
            Select(Node(Local.Nodes[2], "Servers"));
            Assert.Equal(new string[] { "a" }, Listed());
            Select(Node(Local.Nodes[2], "Others"));
            Assert.Equal(new string[] { "d", "e" }, Listed());
            TreeNode phoneNode = Node(Local.Nodes[2], "Phone");
            Select(phoneNode);
            Assert.Equal(new string[] { "b" }, Listed());
            Assert.Equal(phoneNode.ImageIndex, List.Items[0].ImageIndex);
            TreeNode cameraNode = Node(Local.Nodes[2], "Camera");
            Select(cameraNode);
            Assert.Equal(new string[] { "c" }, Listed());
            Assert.Equal(cameraNode.ImageIndex, List.Items[0].ImageIndex);
            Select(Node(Local.Nodes[3], "Office"));
            Assert.Equal(new string[] { "c" }, Listed());
            Select(Local.Nodes[3]);
            Assert.Equal(new string[] { "a", "b", "d", "e" }, Listed());

            Select(Local.Nodes[0]);
            Ui.Call(Gui, "Hosts_ColumnClick", List, new ColumnClickEventArgs(1));
            Assert.Equal(new string[] { "c", "b", "a", "d", "e" }, Listed());
            Ui.Call(Gui, "Hosts_ColumnClick", List, new ColumnClickEventArgs(1));
            Assert.Equal(new string[] { "e", "d", "a", "b", "c" }, Listed());
        }
    }
}
