/*
 * Drives the main window through its menus to check start-up, the settings dialog, help, about and
 * exit, using the shared setup from ProgramTest (Start, Gui, Local, Host). Each test seeds
 * WOLApp.INI or the workspace, then clicks a menu item inside a Ui scope. The handlers passed to
 * that scope act on each dialog while it is open. After the scope closes, the test checks the
 * settings, the workspace and the tree. Assertions made inside a handler therefore see the main
 * window while the dialog is still open.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace WOL.Tests
{
    /// <summary>
    /// Start, settings, help, about and exit, from the main window.
    /// </summary>
    public class WindowJobs : ProgramTest
    {
        [Fact]
        public void StartShowsTheTreeInWordsWithTheUsersDeviceTypes()
        {
            WOLDeviceType dt = new WOLDeviceType();
            dt.Name = "Phone";
            // The device type is written into the settings before Start, so the tree can only show
            // it if start-up reads user device types from the key made of "DeviceType_" and its
            // GUID.
            WOLApp.INI["DeviceType_" + dt.GUID] = ((IObjectSerializable)dt).GetData();
            Start();

            Assert.Equal("Local", Local.Text);
            string[] expected = { "All saved hosts", "Workgroups", "Device types", "Saved hosts" };
            // The order of Local's children is fixed, and other tests index them directly: 2 is
            // Device types, 3 is Saved hosts.
            for (int i = 0; i < expected.Length; i++) Assert.Equal(expected[i], Local.Nodes[i].Text);
            string[] types = { "Workstation", "Servers", "Gateway", "Printer", "Scanner", "Others", "Phone" };
            // Six built-in types plus the one stored above give seven nodes, with the user type
            // last.
            Assert.Equal(types.Length, Local.Nodes[2].Nodes.Count);
            for (int i = 0; i < types.Length; i++) Assert.Equal(types[i], Local.Nodes[2].Nodes[i].Text);
            foreach (MenuItem m in Gui.Menu.MenuItems)
            {
                Assert.DoesNotContain("$", m.Text);
                foreach (MenuItem s in m.MenuItems) Assert.DoesNotContain("$", s.Text);
            }
            Assert.Equal("File", Gui.Menu.MenuItems[0].Text);
        }

        [Fact]
        public void SettingsChangeTheLanguageAtOnceAndWriteTheSettings()
        {
            Start();
            using (new Ui(f =>
            {
                ComboBox lang = Ui.Field<ComboBox>(f, "iLanguage");
                // Picking the language must retranslate the main window before the dialog closes,
                // which the next two asserts check on the menu bar and on a named menu item.
                lang.SelectedItem = "Deutsch";
                Assert.Equal("Datei", Gui.Menu.MenuItems[0].Text);
                Assert.Equal("Über", Ui.Field<MenuItem>(Gui, "M_About").Text);
                Ui.Field<CheckBox>(f, "iAutoopen").CheckState = CheckState.Checked;
                Ui.Field<CheckBox>(f, "iAutosave").CheckState = CheckState.Checked;
                Ui.Field<CheckBox>(f, "iValidation").CheckState = CheckState.Checked;
                Ui.Field<NumericUpDown>(f, "iPort").Value = 9;
                // The SecureOn value is typed in plain text, but it is stored in encrypted form,
                // so the check below reads it back through WOLApp.Crypter.
                Ui.Type(f, "iSecureOn", "abc");
                Ui.Type(f, "iName", "Camera");
                // bAdd adds the typed name as a new device type. It becomes index 0 of the root's
                // DeviceTypes and the seventh node under Device types.
                Ui.Click(f, "bAdd");
                Ui.Click(f, "M_Close");
            }))
            {
                Ui.Click(Gui, "M_File_Settings");
            }
            Assert.Equal("Deutsch", WOLApp.INI["Language"]);
            Assert.Equal("1", WOLApp.INI["AutoOpen"]);
            Assert.Equal("1", WOLApp.INI["AutoSave"]);
            Assert.Equal("1", WOLApp.INI["LesserValidation"]);
            Assert.Equal("abc", WOLApp.Crypter.Decrypt(WOLApp.INI["SecureOn"]));
            // A fresh WOLHost takes its default Port from the settings, so 9 here shows the new
            // value applies without a restart.
            Assert.Equal(9, new WOLHost().Port);
            Assert.Equal("Camera", WOLApp.WORKSPACE.RootFolder.DeviceTypes[0].Name);
            Assert.Equal("Camera", Local.Nodes[2].Nodes[6].Text);
            // Adding a device type changes the workspace, so it must be left marked unsaved.
            Assert.False(WOLApp.WORKSPACE.Saved);
        }

        [Fact]
        public void SettingsOpenOnTheStoredValuesAndRemoveADeviceType()
        {
            // Stored before Start, so the dialog must open on these values rather than on its
            // defaults.
            WOLApp.INI["LesserValidation"] = "1";
            WOLApp.INI["Port"] = "9";
            Start();
            WOLDeviceType dt = new WOLDeviceType();
            dt.Name = "Camera";
            WOLApp.WORKSPACE.RootFolder.DeviceTypes.Add(dt);
            WOLHost h = Host("cam", "00:11:22:33:44:55", 1);
            h.UserDeviceType = dt.GUID;
            WOLApp.WORKSPACE.RootFolder.AddHost(h);
            // The second handler answers Yes to the message box that removing an in-use device
            // type brings up.
            using (new Ui(f =>
            {
                Assert.True(Ui.Field<CheckBox>(f, "iValidation").Checked);
                Assert.Equal(9, Ui.Field<NumericUpDown>(f, "iPort").Value);
                Ui.Field<TabControl>(f, "Tabs").SelectedTab = Ui.Field<TabPage>(f, "tDevices");
                Assert.False(Ui.Field<LinkLabel>(f, "bAdd").Enabled);
                ListView types = Ui.Field<ListView>(f, "lTypes");
                Assert.Equal("Camera", types.Items[0].Text);
                Assert.Same(Ui.Field<ImageList>(f, "TypeImages"), types.SmallImageList);
                types.Items[0].Selected = true;
                // DoEvents lets the ListView handle the selection change before the remove command
                // runs, because that command acts on the selected item.
                Application.DoEvents();
                Ui.Click(f, "DevicesMenu_Remove");
                Assert.Equal(0, types.Items.Count);
                Ui.Click(f, "M_Close");
            }, Ui.Press(DialogResult.Yes)))
            {
                Ui.Click(Gui, "M_File_Settings");
            }
            Assert.Empty(WOLApp.WORKSPACE.RootFolder.DeviceTypes);
            // Removing the type also clears the reference in each host that used it, leaving an
            // empty string.
            Assert.Equal("", h.UserDeviceType);
        }

        [Fact]
        public void HelpPageLiesBesideTheProgramWithTheCommands()
        {
            // This test needs no Start: the help page only has to ship in the application folder
            // and name each command in bold.
            string page = File.ReadAllText(Path.Combine(Tools.ApplicationFolder, "WOLT_Mobile_en.html"));
            foreach (string command in new string[] { "<b>w</b>", "<b>f</b>", "<b>r</b>", "<b>x</b>" })
                Assert.Contains(command, page);
        }

        [Fact]
        public void AboutShowsTheVersionLanguageAndDeveloper()
        {
            Start();
            // The label is read inside the handler and checked only after the scope ends, once the
            // dialog has been closed.
            string text = null;
            using (new Ui(f =>
            {
                text = Ui.Field<Label>(f, "lText").Text;
                Ui.Click(f, "M_Close");
            }))
            {
                Ui.Click(Gui, "M_About");
            }
            Assert.Contains("Version 1.0.0", text);
            Assert.Contains("Language: English", text);
            Assert.Contains("Developer: WOLT Mobile", text);
        }

        [Fact]
        public void ExitAsksToSaveAndSavesTheSettings()
        {
            Start();
            WOLApp.WORKSPACE.RootFolder.AddHost(Host("pc1", "00:11:22:33:44:55", 1));
            // Forcing Saved to false makes Exit ask before closing.
            WOLApp.WORKSPACE.Saved = false;
            using (Ui ui = new Ui(Ui.Press(DialogResult.No)))
            {
                Ui.Click(Gui, "M_File_Exit");
                // Answering No skips saving the workspace, yet the settings file is still written
                // and the backup left by a running session is removed.
                Assert.Equal("MessageBoxForm: Save changes?", ui.Seen[0]);
            }
            Assert.True(Gui.IsDisposed || !Gui.Visible);
            Assert.True(File.Exists(Path.Combine(Tools.ApplicationFolder, "WOL.ini")));
            Assert.False(File.Exists(Path.Combine(Tools.ApplicationFolder, "WOL.dat.backup")));
        }
    }
}
