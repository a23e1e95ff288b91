/*
 * Tests the rules underneath the window jobs, in most cases on objects built directly. Only the
 * scan, SMS and workspace tests call Start, because they need WOLApp.WORKSPACE or a window. Handle
 * runs one SMS body through the SMS window and returns the status text the window ends with, and
 * the SMS test checks that text and the packets sent.
 */
using System;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
using Xunit;

namespace WOL.Tests
{
    /// <summary>
    /// The rules that the jobs rest on: what counts as a MAC, an IP or a host name, how a host is
    /// looked up, how a scan updates saved hosts, how text is split into parts, how the SMS
    /// commands are read, and how a workspace from a newer version opens.
    /// </summary>
    public class Rules : ProgramTest
    {
        [Fact]
        public void AddressesAreCheckedAsTheEditorsAndTheSMSReadThem()
        {
            Assert.True(RX.IsValidMAC("00:11:22:aa:BB:cc"));
            Assert.True(RX.IsValidMAC("00-11-22-33-44-55"));
            Assert.True(RX.IsValidMAC("001122334455"));
            Assert.False(RX.IsValidMAC("00:11:22:33:44"));
            Assert.False(RX.IsValidMAC("00:11:22:33:44:5G"));
            Assert.Equal("001122AABBCC", RX.ParseMAC("00-11-22-AA-BB-CC"));
            Assert.True(RX.IsValidIPv4("192.168.0.255"));
            Assert.False(RX.IsValidIPv4("192.168.0.256"));
            Assert.False(RX.IsValidIPv4("192.168.0"));
            Assert.True(RX.IsValidIP("fe80::1"));
            Assert.False(RX.IsValidIP("00:11:22:33:44:55"));
            Assert.True(RX.IsValidHostName("pc-1.example.org"));
            Assert.False(RX.IsValidHostName("-pc"));
            Assert.False(RX.IsValidHostName("pc 1"));
            Assert.False(RX.IsValidHostName(new string('a', 64)));
        }

        [Fact]
        public void AHostIsFoundByItsMACFirstThenItsIPThenItsNameAndAMACIsSavedOnce()
        {
            WOLFolder root = new WOLFolder();
            WOLFolder sub = new WOLFolder(null, "Sub");
            root.AddFolder(sub);
            // Host a is named like b's address, so the lookups below show the order of precedence.
            WOLHost a = Host("10.0.0.2", "00:11:22:33:44:55", 1);
            WOLHost b = Host("pc", "00:11:22:33:44:66", 1);
            b.IPAddresses.Add("10.0.0.2");
            root.AddHost(a);
            sub.AddHost(b);
            // The copy repeats a's MAC in a subfolder and is not kept, because the recursive count
            // stays at 2; the check covers the whole tree and not just one folder.
            sub.AddHost(Host("copy", "00:11:22:33:44:55", 1));
            Assert.Equal(2, root.GetHostsRecursive().Length);
            Assert.Same(a, root.GetHost("00:11:22:33:44:55"));
            Assert.Same(b, root.GetHost("10.0.0.2"));
            Assert.Same(b, root.GetHost("PC"));
            Assert.Null(root.GetHost("pc 1"));
            Assert.Same(sub, root.GetFolder("sub", WOLFolder.FolderIDTypes.Name));
        }

        [Fact]
        public void AScanUpdatesASavedHostOnlyWhenTheUserSaysYes()
        {
            Start();
            // AutoUpdate is "0", so a scan that finds a known MAC under a new name asks first. No
            // keeps "pc1", and Yes renames the saved host.
            WOLApp.INI["AutoUpdate"] = "0";
            WOLHost saved = Host("pc1", "00:11:22:33:44:55", 1);
            WOLApp.WORKSPACE.RootFolder.AddHost(saved);
            System.Collections.Generic.List<WOLHost> found = new System.Collections.Generic.List<WOLHost>();
            found.Add(Host("pc1-new", "00:11:22:33:44:55", 1));
            using (new Ui(Ui.Press(DialogResult.No)))
                WOLApp.WORKSPACE.FindHostUpdates(found, true, false);
            Assert.Equal("pc1", saved.Name);
            using (new Ui(Ui.Press(DialogResult.Yes)))
                WOLApp.WORKSPACE.FindHostUpdates(found, true, false);
            Assert.Equal("pc1-new", saved.Name);
        }

        [Fact]
        public void SplittingKeepsTheTextAfterTheLastSeparator()
        {
            // With a limit of 2, "a,b,c" splits at the first comma only. A limit above the number
            // of parts gives just the parts there are, and text with no separator gives one part.
            Assert.Equal(new string[] { "a", "b,c" }, Tools.Split("a,b,c", ",", 2));
            Assert.Equal(new string[] { "a", "b" }, Tools.Split("a,b", ",", 5));
            Assert.Equal(new string[] { "a" }, Tools.Split("a", ",", 2));
        }

        private string Handle(string body)
        {
            string status = null;
            using (new Ui(f =>
            {
                // The status is read only after bClose becomes enabled, and the window is then
                // closed through that button.
                Assert.True(Ui.Pump(() => Ui.Field<Control>(f, "bClose").Enabled, 10));
                status = Ui.Field<Label>(f, "lStatus").Text;
                Ui.Click(f, "bClose");
            }))
            using (SMS sms = new SMS(new SmsMessage("", body)))
            {
                sms.ShowDialog();
            }
            return status;
        }

        [Fact]
        public void SMSCommandsWakeFoldersAndRawAddressesAndTellWhatIsWrong()
        {
            using (Listener listener = new Listener())
            {
                Start();
                WOLFolder office = new WOLFolder(null, "Office");
                WOLApp.WORKSPACE.RootFolder.AddFolder(office);
                office.AddHost(Host("pc1", "00:11:22:33:44:55", listener.Port));

                // Every body starts with the word pw, followed by a command letter: f wakes a
                // folder and w wakes a host. The failures cover an unknown folder, an address with
                // no known MAC, an unknown name, a missing argument, a missing letter and the
                // unknown letter q.
                Assert.Contains("Folder \"Office\" got the magic packet", Handle("pw f Office"));
                Assert.Equal(Listener.Packet("00:11:22:33:44:55", null), listener.Receive());
                Assert.Contains("Unknown folder \"Lab\"", Handle("pw f Lab"));
                Assert.Contains("MAC unknown for \"10.0.0.9\"", Handle("pw w 10.0.0.9"));
                Assert.Contains("Unknown host \"pc9\"", Handle("pw w pc9"));
                Assert.Contains("Missing parameters", Handle("pw w"));
                Assert.Contains("Missing command", Handle("pw pc1"));
                Assert.Contains("Invalid command", Handle("pw q pc1"));
                Assert.Contains("Host \"pc1\" (MAC 00:11:22:33:44:55) got the magic packet", Handle("pw w pc1"));
                // The failing commands send nothing, so this Receive gets the packet for the last
                // command and not a leftover.
                Assert.Equal(Listener.Packet("00:11:22:33:44:55", null), listener.Receive());
            }
        }

        [Fact]
        public void AWorkspaceOfANewerVersionOpensReadOnlyAndKeepsWhatItDoesNotKnow()
        {
            Start();
            IniFile settings = new IniFile();
            // V is set to "2", so the workspace reports a newer version than this code expects.
            settings["V"] = "2";
            settings["GUID"] = Guid.NewGuid().ToString();
            WOLHost h = Host("pc1", "00:11:22:33:44:55", 1);
            string[] records = ObjectSerializer.EncodeObjects(new IObjectSerializable[] { h }, "H");
            // Besides the encoded host, the data holds one T record and one X record, and the
            // whole payload is gzipped into a temporary .dat file.
            string data = ObjectSerializer.EncodeData(settings, new string[] { records[0], "T:dGFzaw==", "X:bm8=" });
            string path = TempFile("newer.dat");
            using (System.IO.FileStream s = System.IO.File.Create(path))
                GZip.Compress(s, System.Text.Encoding.Default.GetBytes(data));

            // Cancel at the first prompt leaves the workspace with no hosts. Only OK loads the
            // file.
            using (new Ui(Ui.Press(DialogResult.Cancel), Ui.Press(DialogResult.OK)))
                Assert.Empty(new WOLWorkspace(false, path).RootFolder.Hosts);
            WOLWorkspace ws;
            using (new Ui(Ui.Press(DialogResult.OK)))
                ws = new WOLWorkspace(false, path);
            Assert.True(ws.ReadOnly);
            // A workspace that opens read-only refuses Save. Writing it out again keeps the T
            // record and drops the X record.
            Assert.False(ws.Save());
            Assert.Equal("pc1", ws.RootFolder.Hosts[0].Name);
            string again = ((IObjectSerializable)ws.RootFolder).GetData();
            Assert.Contains("T:dGFzaw==", again);
            Assert.DoesNotContain("X:bm8=", again);
        }
    }
}
