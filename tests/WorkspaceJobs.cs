/*
 * Exercises the workspace file through the File menu: save and reopen, the save prompt before New
 * and Open, reopening the last file at start, restoring after an unclean close, and passwords for
 * the workspace and the settings. Fill builds a fixed three-level workspace, and AssertFilled
 * checks every field of it after a round trip, so the two must be changed together. File supplies
 * a handler that answers the main window's open or save dialog. Each test combines it with
 * message-box and password handlers in a Ui scope, listed in the order the dialogs are expected to
 * appear.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace WOL.Tests
{
    /// <summary>
    /// The workspace file: save, open, open last, restore after an unclean close, and passwords.
    /// </summary>
    public class WorkspaceJobs : ProgramTest
    {
        /// <summary>
        /// Answers a file dialog with the given file, as a user who typed its name.
        /// </summary>
        private Action<Form> File(string dialog, string path)
        {
            // The dialog is fetched from Gui by field name ("sfd" or "ofd"), not from the form
            // passed in. Its private fileNameComboBox and openSaveButton are then reached by
            // reflection, so this depends on those Windows Forms field names. Setting the text and
            // clicking the button acts as typing a name and confirming.
            return f =>
            {
                FileDialog fd = Ui.Field<FileDialog>(Gui, dialog);
                System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", flags).GetValue(fd)).Text = path;
                ((Button)typeof(FileDialog).GetField("openSaveButton", flags).GetValue(fd)).PerformClick();
            };
        }

        /// <summary>
        /// Hosts in the root, in a folder and in a subfolder, with every field that a user sets.
        /// </summary>
        private void Fill()
        {
            WOLFolder root = WOLApp.WORKSPACE.RootFolder;
            // The folders are created without a parent and attached by AddFolder, giving the chain
            // root, Office, Lab.
            WOLFolder office = new WOLFolder(null, "Office");
            WOLFolder lab = new WOLFolder(null, "Lab");
            root.AddFolder(office);
            office.AddFolder(lab);
            // AssertFilled expects the third Host argument back as GatewayPort, with the gateway
            // at 127.0.0.1.
            WOLHost a = Host("pc1", "00:11:22:33:44:55", 4000);
            a.IPAddresses.Add("192.168.0.5");
            a.Comment = "first";
            a.WorkGroup = "HOME";
            a.Port = 9;
            // The "SERVER" device type must come back as IsServer.
            a.DeviceType = "SERVER";
            a.SecureOn = "abcdef";
            root.AddHost(a);
            office.AddHost(Host("pc2", "00:11:22:33:44:66", 4001));
            WOLHost c = Host("pc3", "00:11:22:33:44:77", 4002);
            // The camera type lives in root.DeviceTypes and pc3 refers to it only by GUID, so a
            // round trip must keep both the list and the link.
            WOLDeviceType camera = new WOLDeviceType();
            camera.Name = "Camera";
            root.DeviceTypes.Add(camera);
            c.UserDeviceType = camera.GUID;
            lab.AddHost(c);
        }

        private static void AssertFilled()
        {
            WOLFolder root = WOLApp.WORKSPACE.RootFolder;
            // Hosts are found by name anywhere in the tree, so each one's folder is checked
            // separately through Folder or FullFolderName.
            WOLHost a = root.GetHost("pc1", WOLHost.HostIDTypes.Name);
            Assert.Same(root, a.Folder);
            Assert.Equal("192.168.0.5", a.IPAddress);
            Assert.Equal("00:11:22:33:44:55", a.MAC);
            Assert.Equal("first", a.Comment);
            Assert.Equal("HOME", a.WorkGroup);
            Assert.Equal("127.0.0.1", a.Gateway);
            Assert.Equal(4000, a.GatewayPort);
            Assert.Equal(9, a.Port);
            Assert.True(a.IsServer);
            Assert.Equal("abcdef", a.SecureOn);
            Assert.Equal("Office", root.GetHost("pc2", WOLHost.HostIDTypes.Name).FullFolderName);
            // Nested folder names are joined with a backslash.
            Assert.Equal("Office\\Lab", root.GetHost("pc3", WOLHost.HostIDTypes.Name).FullFolderName);
            Assert.Equal("Camera", root.GetDeviceType(root.GetHost("pc3", WOLHost.HostIDTypes.Name).UserDeviceType).Name);
        }

        [Fact]
        public void SaveAsThenOpenGivesBackEveryHostInItsFolder()
        {
            string path = TempFile("ws.dat");
            Start();
            Fill();
            // Marked unsaved so that the check after Save As shows that saving sets Saved again.
            WOLApp.WORKSPACE.Saved = false;
            using (new Ui(File("sfd", path)))
                Ui.Click(Gui, "M_File_SaveAs");
            Assert.True(WOLApp.WORKSPACE.Saved);

            using (new Ui(File("ofd", path)))
                Ui.Click(Gui, "M_File_Open");
            AssertFilled();
            // The Saved hosts node must be rebuilt from the opened file, with Lab nested under
            // Office.
            Assert.Equal(new string[] { "Office" }, new string[] { Local.Nodes[3].Nodes[0].Text });
            Assert.Equal("Lab", Local.Nodes[3].Nodes[0].Nodes[0].Text);
        }

        [Fact]
        public void NewAndOpenAskToSaveChangesFirst()
        {
            string path = TempFile("ask.dat");
            Start();
            Fill();
            WOLApp.WORKSPACE.Saved = false;
            // Cancel on the save prompt stops New, so all three hosts remain.
            using (Ui ui = new Ui(Ui.Press(DialogResult.Cancel)))
            {
                Ui.Click(Gui, "M_File_New");
                Assert.Equal("MessageBoxForm: Save changes?", ui.Seen[0]);
            }
            Assert.Equal(3, WOLApp.WORKSPACE.RootFolder.GetHostsRecursive().Length);

            // Yes on the prompt brings up the save dialog, which is answered with the path. Only
            // after saving does New empty the workspace.
            using (new Ui(Ui.Press(DialogResult.Yes), File("sfd", path)))
                Ui.Click(Gui, "M_File_New");
            Assert.Empty(WOLApp.WORKSPACE.RootFolder.GetHostsRecursive());
            Assert.True(System.IO.File.Exists(path));
        }

        [Fact]
        public void TheLastFileOpensAtStart()
        {
            string path = TempFile("last.dat");
            // With AutoOpen on, exiting records the saved file so the next Start reopens it.
            WOLApp.INI["AutoOpen"] = "1";
            Start();
            Fill();
            using (new Ui(File("sfd", path)))
                Ui.Click(Gui, "M_File_SaveAs");
            Ui.Click(Gui, "M_File_Exit");

            // The settings are reloaded from disk so the second Start sees only what Exit wrote.
            WOLApp.INI = new IniFile(Path.Combine(Tools.ApplicationFolder, "WOL.ini"), true);
            Start();
            Assert.Equal(path, WOLApp.WORKSPACE.FileName);
            AssertFilled();
        }

        [Fact]
        public void AnUncleanCloseIsRestoredAtTheNextStart()
        {
            Start();
            Fill();
            // Closing the form directly, not through Exit, leaves both backup files behind. A
            // clean Exit removes them.
            Gui.Close();
            Assert.True(System.IO.File.Exists(Path.Combine(Tools.ApplicationFolder, "WOL.dat.backup")));
            Assert.True(System.IO.File.Exists(Path.Combine(Tools.ApplicationFolder, "WOL.ini.backup")));

            using (Ui ui = new Ui(Ui.Press(DialogResult.OK)))
            {
                Start();
                // The restore message can appear after Start returns, so the message loop is
                // pumped, up to 5, until some dialog has been seen.
                Assert.True(Ui.Pump(() => ui.Seen.Count > 0, 5));
                Assert.Equal("MessageBoxForm: Restored session", ui.Seen[0]);
            }
            AssertFilled();
            Assert.Equal("Office", Local.Nodes[3].Nodes[0].Text);
            // Column 3 of the host list shows the comment of the first host in the root.
            Assert.Equal("first", List.Items[0].SubItems[3].Text);
            // A restored session has no file name, and its backup file is deleted once it has been
            // read.
            Assert.Equal("", WOLApp.WORKSPACE.FileName);
            Assert.False(System.IO.File.Exists(Path.Combine(Tools.ApplicationFolder, "WOL.dat.backup")));
        }

        [Fact]
        public void AWorkspacePasswordEncryptsTheRecordsAndOpeningAsksForIt()
        {
            string path = TempFile("secret.dat");
            Start();
            Fill();
            // The password handler comes before the file handler because the password dialog opens
            // first.
            using (new Ui(f =>
            {
                Ui.Type(f, "iPwdA", "geheim");
                Ui.Type(f, "iPwdB", "geheim");
                Ui.Click(f, "M_Save");
            }, File("sfd", path)))
            {
                Ui.Click(Gui, "M_File_Password");
                Ui.Click(Gui, "M_File_SaveAs");
            }
            // The saved file is GZip-compressed text. After decompressing, the Base64 form of
            // "pc1" must be absent, which shows the records are encrypted and not just encoded.
            string text = System.Text.Encoding.Default.GetString(GZip.Decompress(System.IO.File.ReadAllBytes(path)));
            Assert.DoesNotContain(Convert.ToBase64String(System.Text.Encoding.Default.GetBytes("pc1")), text);

            // With a wrong password the dialogs come in this order: file dialog, password form,
            // message box. Seen[2] is therefore the message box.
            using (Ui ui = new Ui(File("ofd", path), f =>
            {
                Ui.Type(f, "iPwd", "falsch");
                Ui.Click(f, "M_Ok");
            }, Ui.Press(DialogResult.OK)))
            {
                Ui.Click(Gui, "M_File_Open");
                Assert.Equal("MessageBoxForm: Fehler beim Öffnen der Datenbank", ui.Seen[2]);
            }
            // A refused password leaves an empty, read-only workspace.
            Assert.True(WOLApp.WORKSPACE.ReadOnly);
            Assert.Empty(WOLApp.WORKSPACE.RootFolder.GetHostsRecursive());

            using (new Ui(File("ofd", path), f =>
            {
                Ui.Type(f, "iPwd", "geheim");
                Ui.Click(f, "M_Ok");
            }))
            {
                Ui.Click(Gui, "M_File_Open");
            }
            AssertFilled();
            // The accepted password is kept on the root folder, so later saves stay encrypted.
            Assert.Equal("geheim", WOLApp.WORKSPACE.RootFolder.Password);
        }

        [Fact]
        public void ASettingsPasswordEncryptsTheSettingsAndAWrongOneIsRefused()
        {
            string ini = Path.Combine(Tools.ApplicationFolder, "WOL.ini");
            Start();
            // The first handler runs on the settings dialog. Its click on bPassword opens the
            // password dialog, which the second handler fills before the settings dialog is
            // closed.
            using (new Ui(f =>
            {
                Ui.Click(f, "bPassword");
                Ui.Click(f, "M_Close");
            }, f =>
            {
                Ui.Type(f, "iPwdA", "geheim");
                Ui.Type(f, "iPwdB", "geheim");
                Ui.Click(f, "M_Save");
            }))
            {
                Ui.Click(Gui, "M_File_Settings");
            }
            // AutoOpen is set after the password is in place, so Exit must write it encrypted and
            // "AutoOpen=1" must not appear in plain text.
            WOLApp.INI["AutoOpen"] = "1";
            Ui.Click(Gui, "M_File_Exit");
            Assert.DoesNotContain("AutoOpen=1", System.IO.File.ReadAllText(ini));

            // WOLApp loads the settings at the start so, and stops when this fails.
            IniFile loaded = new IniFile();
            // Load asks for the password through a dialog. A wrong password makes it return false,
            // but Password is still set.
            using (new Ui(f => { Ui.Type(f, "iPwd", "falsch"); Ui.Click(f, "M_Ok"); }))
                Assert.False(loaded.Load(ini));
            Assert.NotNull(loaded.Password);

            loaded = new IniFile();
            using (new Ui(f => { Ui.Type(f, "iPwd", "geheim"); Ui.Click(f, "M_Ok"); }))
                Assert.True(loaded.Load(ini));
            Assert.Equal("1", loaded["AutoOpen"]);
            // A successful load must leave the cursor back at the default.
            Assert.Same(Cursors.Default, Cursor.Current);
        }
    }
}
