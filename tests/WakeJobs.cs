using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace WOL.Tests
{
    /// <summary>
    /// Waking hosts: from the list, from the wake-up editor and by SMS. Every packet goes to a
    /// listener on this machine.
    /// </summary>
    public class WakeJobs : ProgramTest
    {
        private readonly Listener listener = new Listener();

        public override void Dispose()
        {
            base.Dispose();
            listener.Dispose();
        }

        [Fact]
        public void WakeUpSendsTheMagicPacketToEachSelectedHost()
        {
            Start();
            WOLHost pc1 = Host("pc1", "00:11:22:33:44:55", listener.Port);
            WOLHost pc2 = Host("pc2", "00-11-22-33-44-66", listener.Port);
            pc2.SecureOn = "abcdef";
            WOLApp.WORKSPACE.RootFolder.AddHost(pc1);
            WOLApp.WORKSPACE.RootFolder.AddHost(pc2);
            Ui.Call(Gui, "RebuildList");
            SelectHosts("pc1", "pc2");
            Ui ui;
            // The wake is confirmed with Yes, and after that "Done" is expected.
            using (ui = new Ui(Ui.Press(DialogResult.Yes), Ui.Press(DialogResult.OK)))
                Ui.Click(Gui, "M_Host_Wake");
            Assert.Equal("MessageBoxForm: Done", ui.Seen[1]);
            byte[] first = listener.Receive();
            byte[] second = listener.Receive();
            // The two packets can arrive in either order. Byte 11 (6 + 5) is the last byte of the
            // first MAC copy, and it is 0x66 only in pc2's packet, so the two are swapped when
            // needed.
            if (first[6 + 5] == 0x66) { byte[] t = first; first = second; second = t; }
            Assert.Equal(Listener.Packet(pc1.MAC, null), first);
            Assert.Equal(Listener.Packet(pc2.MAC, "abcdef"), second);
        }

        [Fact]
        public void TheSettingsSecureOnGoesOutThenThePlainPacket()
        {
            // No window is started here; WOL.WakeUp is called on its own. The SecureOn setting is
            // stored encrypted, and the host has no SecureOn of its own.
            WOLApp.INI["SecureOn"] = WOLApp.Crypter.Encrypt("xyz");
            WOL.WakeUp(Host("pc1", "001122334455", listener.Port));
            Assert.Equal(Listener.Packet("001122334455", "xyz"), listener.Receive());
            Assert.Equal(Listener.Packet("001122334455", null), listener.Receive());
        }

        [Fact]
        public void TheWakeUpEditorWakesOnlyValidInput()
        {
            Start();
            // The three snapshots are: a name with a space; a valid name with a MAC missing a
            // digit; and a valid name with a full MAC. Only the last may enable Wake.
            bool[] enabled = new bool[3];
            using (new Ui(f =>
            {
                MenuItem wake = Ui.Field<MenuItem>(f, "M_Wake");
                Ui.Type(f, "iName", "local host");
                Ui.Type(f, "iMAC", "00:11:22:33:44:55");
                enabled[0] = wake.Enabled;
                Ui.Type(f, "iName", "localhost");
                Ui.Type(f, "iMAC", "00:11:22:33:44:5");
                enabled[1] = wake.Enabled;
                Ui.Type(f, "iMAC", "00:11:22:33:44:55");
                enabled[2] = wake.Enabled;
                // The port and SecureOn are set after the snapshots, so the packet reaches the
                // listener with "abc" at offsets 102 to 104.
                Ui.Field<NumericUpDown>(f, "iPort").Value = listener.Port;
                Ui.Type(f, "iSecureOn", "abc");
                Ui.Click(f, "M_Wake");
                Ui.Click(f, "M_Close");
            }, Ui.Press(DialogResult.OK)))
            {
                Ui.Click(Gui, "M_Host_WakeEditor");
            }
            Assert.Equal(new bool[] { false, false, true }, enabled);
            Assert.Equal(Listener.Packet("00:11:22:33:44:55", "abc"), listener.Receive());
        }

        private static string Store(string box)
        {
            // The inbox, read and outbox folders all sit under the sms folder, which Clean removes
            // after every test.
            return Path.Combine(Tools.ApplicationFolder, "sms", box);
        }

        private static void Arrive(string name, string body)
        {
            Directory.CreateDirectory(Store("inbox"));
            // The sender number goes on the first line and the body follows it; the reply in
            // outbox starts the same way.
            File.WriteAllText(Path.Combine(Store("inbox"), name), "+4912345\n" + body);
        }

        /// <summary>
        /// Waits for the SMS window and closes it once it is done.
        /// </summary>
        private static Action<Form> Handled(string[] status)
        {
            return f =>
            {
                Assert.True(Ui.Pump(() => Ui.Field<Control>(f, "bClose").Enabled, 10));
                status[0] = Ui.Field<Label>(f, "lStatus").Text;
                // bClose is clicked only while the window is still visible.
                if (f.Visible) Ui.Click(f, "bClose");
            };
        }

        [Fact]
        public void AnSMSWithThePasswordWakesTheHostsAndIsAnswered()
        {
            // The settings are written before Start, so the SMS service runs from the moment the
            // window opens. The password is stored encrypted.
            WOLApp.INI["SMS"] = "1";
            WOLApp.INI["SMSPwd"] = WOLApp.Crypter.Encrypt("pw");
            WOLApp.INI["SMSRespond"] = "1";
            WOLApp.INI["SMSDelete"] = "1";
            Start();
            WOLApp.WORKSPACE.RootFolder.AddHost(Host("pc1", "00:11:22:33:44:55", listener.Port));
            WOLApp.WORKSPACE.RootFolder.AddHost(Host("pc2", "00:11:22:33:44:66", listener.Port));

            // A body whose first word is not the password is taken out of inbox and moved to read,
            // and it sends no packet.
            Arrive("1.txt", "nopw w pc1 pc2");
            Assert.True(Ui.Pump(() => !Directory.Exists(Store("inbox")) || Directory.GetFiles(Store("inbox")).Length == 0, 5));
            Application.DoEvents();
            Assert.Equal(0, listener.Pending);
            Assert.Single(Directory.GetFiles(Store("read")));

            string[] status = new string[1];
            Ui ui;
            using (ui = new Ui(Handled(status)))
            {
                Arrive("2.txt", "pw w pc1 pc2");
                Assert.True(Ui.Pump(() => status[0] != null, 15));
            }
            Assert.Contains("\"pc1\"", status[0]);
            Assert.Contains("\"pc2\"", status[0]);
            Assert.Equal(Listener.Packet("00:11:22:33:44:55", null), listener.Receive());
            Assert.Equal(Listener.Packet("00:11:22:33:44:66", null), listener.Receive());
            // Only the second message gets a reply. Its text starts with the sender number and
            // then "WOLT: " and the first host's result.
            string[] replies = Directory.GetFiles(Store("outbox"));
            Assert.Single(replies);
            string reply = File.ReadAllText(replies[0]);
            Assert.StartsWith("+4912345\nWOLT: Host \"pc1\"", reply);

            status[0] = null;
            using (ui = new Ui(Handled(status)))
            {
                Arrive("3.txt", "pw x");
                // "pw x" ends with the main window hidden and the SMS service stopped, and WOL.ini
                // must still be on disk afterwards.
                Assert.True(Ui.Pump(() => status[0] != null && !Gui.Visible, 15));
            }
            Assert.False(Gui.SMSServiceRunning);
            Assert.True(File.Exists(Path.Combine(Tools.ApplicationFolder, "WOL.ini")));
        }
    }
}
