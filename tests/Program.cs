/*
 * Base fixture for the window tests. The constructor and Dispose both delete the settings files
 * and the sms folder, and the constructor writes a fresh WOL.ini set to English, so no run sees
 * another run's state. Start must come before any use of Gui or of the list and tree helpers,
 * which read the window's private Hosts and Tree fields. Listener binds a UDP port on loopback
 * that the hosts from Host send their packets to, and builds the packet a test expects.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

namespace WOL.Tests
{
    /// <summary>
    /// Starts the main window as Program.Main does, on settings and files of its own, and closes
    /// it again.
    /// </summary>
    public abstract class ProgramTest : IDisposable
    {
        protected GUI Gui;

        protected ProgramTest()
        {
            // Cleaning comes first so that the new IniFile does not read a leftover WOL.ini.
            Clean();
            WOLApp.INI = new IniFile(Path.Combine(Tools.ApplicationFolder, "WOL.ini"));
            WOLApp.INI["Language"] = "English";
            Language.CurrentLanguage = "English";
        }

        protected void Start()
        {
            Gui = Program.GUI = new GUI();
            Gui.Show();
            Application.DoEvents();
        }

        public virtual void Dispose()
        {
            if (Gui != null && !Gui.IsDisposed)
            {
                Gui.StopSMSService();
                // The private CloseWin field is set through reflection before Close. If GUI ever
                // renames it, GetField returns null and SetValue throws.
                typeof(GUI).GetField("CloseWin", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(Gui, true);
                Gui.Close();
                Gui.Dispose();
            }
            Clean();
        }

        private static void Clean()
        {
            // File.Delete does nothing for a file that is absent, so a clean start needs no
            // existence checks.
            foreach (string f in new string[] { "WOL.ini", "WOL.ini.backup", "WOL.dat.backup" })
                File.Delete(Path.Combine(Tools.ApplicationFolder, f));
            if (Directory.Exists(Path.Combine(Tools.ApplicationFolder, "sms")))
                Directory.Delete(Path.Combine(Tools.ApplicationFolder, "sms"), true);
        }

        protected static string TempFile(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "wolt-tests");
            Directory.CreateDirectory(dir);
            string f = Path.Combine(dir, name);
            // Any copy left from an earlier run is removed, so the caller starts with no file at
            // that path.
            File.Delete(f);
            return f;
        }

        /// <summary>
        /// A host that wakes through this machine: its Gateway is 127.0.0.1.
        /// </summary>
        protected static WOLHost Host(string name, string mac, int port)
        {
            WOLHost h = new WOLHost();
            h.Name = name;
            h.MAC = mac;
            h.Gateway = "127.0.0.1";
            h.GatewayPort = port;
            return h;
        }

        protected ListView List { get { return Ui.Field<ListView>(Gui, "Hosts"); } }
        protected TreeView Tree { get { return Ui.Field<TreeView>(Gui, "Tree"); } }
        protected TreeNode Local { get { return Tree.Nodes[0]; } }

        protected void SelectHosts(params string[] names)
        {
            foreach (ListViewItem i in List.Items)
                i.Selected = Array.IndexOf(names, i.Text) >= 0;
            Application.DoEvents();
        }

        protected string[] Listed()
        {
            string[] res = new string[List.Items.Count];
            for (int i = 0; i < res.Length; i++) res[i] = List.Items[i].Text;
            return res;
        }
    }

    /// <summary>
    /// Listens on a port of this machine for wake-up packets.
    /// </summary>
    public sealed class Listener : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which Port reads back for the hosts'
        /// GatewayPort.
        /// </summary>
        private readonly UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));

        public Listener()
        {
            // With the timeout set, Receive throws after 3000 ms instead of hanging when no packet
            // comes.
            udp.Client.ReceiveTimeout = 3000;
        }

        public int Port { get { return ((IPEndPoint)udp.Client.LocalEndPoint).Port; } }

        public byte[] Receive()
        {
            IPEndPoint ep = null;
            return udp.Receive(ref ep);
        }

        /// <summary>
        /// This is the number of bytes already waiting; 0 means no packet has arrived.
        /// </summary>
        public int Pending { get { return udp.Available; } }

        /// <summary>
        /// The magic packet for a MAC: six 0xFF bytes, the MAC 16 times, then the SecureOn bytes,
        /// in 1024 bytes.
        /// </summary>
        public static byte[] Packet(string mac, string secureOn)
        {
            byte[] p = new byte[1024];
            for (int i = 0; i < 6; i++) p[i] = 0xFF;
            for (int i = 0; i < 16; i++)
                for (int j = 0; j < 6; j++)
                    p[6 + i * 6 + j] = Convert.ToByte(mac.Replace(":", "").Replace("-", "").Substring(j * 2, 2), 16);
            // Each SecureOn character becomes one byte from offset 102, so "abc" fills 102 to 104.
            // Every byte not set stays zero up to 1024.
            for (int i = 0; secureOn != null && i < secureOn.Length; i++) p[102 + i] = (byte)secureOn[i];
            return p;
        }

        public void Dispose()
        {
            udp.Close();
        }
    }
}
