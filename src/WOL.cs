/*
 * Builds and sends Wake-on-LAN magic packets, and looks up host names, workgroups and MAC
 * addresses. WakeUp picks a password, builds one packet and sends it by broadcast, subnet
 * broadcast, direct UDP or through a gateway, then may send again without the password.
 * CompleteHosts fills in missing names and workgroups, and a failed lookup leaves the value as it
 * was. The two scan flags share one lock. OnNetworkHostFound marks a found host as saved or not
 * before raising NetworkHostFound.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Net;
using System.Net.Sockets;

namespace WOL
{
    public static class WOL
    {
		private static readonly Dictionary<string, string> Manufacturer = new Dictionary<string,string>();
        private static readonly Dictionary<int, string> _DefaultPorts = new Dictionary<int, string>();

        public delegate void NetworkHostFoundDelegate(WOLHost h);

        [DllImport("iphlpapi.dll")]
        private static extern int SendARP(Int32 DestIP, Int32 SrcIP, Byte[] pMacAddr, ref UInt32 PhyAddrLen);

        private static readonly object THREADLOCK = new object();
        
        private static bool _ScanningNetwork = false;
        /// <summary>
        /// Reads and writes of both scan flags go through THREADLOCK, so each access is atomic
        /// across threads.
        /// </summary>
        public static bool ScanningNetwork { get { lock (THREADLOCK) return _ScanningNetwork; } private set { lock (THREADLOCK) _ScanningNetwork = value; } }
        private static bool _CancelNetworkScan = false;
        public static bool CancelNetworkScan { get { lock (THREADLOCK) return _CancelNetworkScan; } set { lock (THREADLOCK) _CancelNetworkScan = value; } }
        public static List<Thread> ScanIPThreads = new List<Thread>();
        public static List<Thread> ScanPortThreads = new List<Thread>();
        public static List<string> ScanIPs = new List<string>();
        public static WOLFolder ScanHosts = new WOLFolder();

        public enum ShutDownAction
		{
			/// <summary>
			/// Shutdown computer
			/// </summary>
			ShutDown = 0,
			/// <summary>
			/// Reboot computer
			/// </summary>
			ReBoot = 1,
			/// <summary>
			/// Standby computer
			/// </summary>
			StandBy = 2
		}

		/// <summary>
		/// A subclass, because UdpClient's Active property is protected and must be read before the
		/// broadcast option is set.
		/// </summary>
		class WOLTTool : UdpClient 
		{
			public WOLTTool() 
			{}

			///<summary>
			///Set the Active-Mode to the correct Broadcast-Mode
			///</summary>
			public void SetClientToBrodcastMode()
			{
				//Only act if the Active propert is True.
				if ( Active )
				{
					//Set the correct socket option
					Client.SetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.Broadcast, 1 );
				}
			}
		}
		
        private static string GetString(string key)
        {
            return Language.GetString(key);
        }

        #region WOL to host

		public static void WakeUp(WOLHost h)
        {
			String smdpwd = h.SecureOn;
            // A host's own SecureOn wins even when it is the empty string. Only null falls back to
            // the global setting, which is decrypted first.
            if (h.SecureOn == null && WOLApp.INI["SecureOn"] != "")
            {
                smdpwd = WOLApp.Crypter.Decrypt(WOLApp.INI["SecureOn"]);
            }
            WakeUp(h, smdpwd);
        }
        private static void WakeUp(WOLHost h, String pwd)
        {
            //Header
            Byte[] mac = new Byte[6];
            String macStr = RX.ParseMAC(h.MAC);
            // Reads the first 12 characters of the RX.ParseMAC result as six hex pairs, so that
            // text must begin with 12 hex digits and no separators.
            for (int i = 0; i < 12; i += 2)
            {
                mac[i / 2] = Byte.Parse(macStr.Substring(i, 2), NumberStyles.HexNumber);
            }

            //Packet
            Byte[] pkt = new Byte[1024];
            // The packet is 6 bytes of 0xFF and then the MAC 16 times, 102 bytes in all, plus up
            // to 6 password bytes. The rest of the 1024-byte buffer stays zero and is sent too.
            int pktpos = 0;
            for (int i = 0; i < 6; i++)
            {
                pkt[pktpos++] = 0xFF;
            }
            for (int i = 0; i < 16; i++)
            {
                for (int j = 0; j < mac.Length; j++)
                {
                    pkt[pktpos++] = mac[j];
                }
            }
            if (pwd != null || h.SecureOn != null)
            {
                int i = -1;
                // Writes one byte per character, keeping only its low 8 bits, and stops after six.
                // For "abcdefgh", i reaches 5 at 'f' and the loop breaks, so bytes 102 to 107 hold
                // "abcdef".
                foreach (char c in pwd)
                {
                    ++i;

                    pkt[pktpos++] = (byte)c;
                    if (i >= 5) break;
                }
            }

            // Without a gateway, the packet first goes to the limited broadcast address on the
            // host's port.
            if (h.Gateway == "")
            {
                using (WOLTTool m = new WOLTTool())
                {
                    m.Connect(IPAddress.Broadcast, h.Port);
                    // Must follow Connect, which makes the client Active; before that, the
                    // broadcast option is not set.
                    m.SetClientToBrodcastMode();
                    m.Send(pkt, pkt.Length);
                }
            }


            if (h.IPAddress != "" || h.Gateway != "")
            {
                // Parse, DNS and send failures in this block are swallowed, so WakeUp still
                // returns normally.
                try
                {
                    if (h.Gateway == "")
                    {
                        string[] ip = h.IPAddress.Split('.');
                        ip[3] = "255";
                        IPAddress ipaddr = IPAddress.Parse(String.Join(".", ip));
                        SendUDP(pkt, new IPEndPoint(ipaddr, h.Port));
                        SendUDP2(pkt, new IPEndPoint(IPAddress.Parse(h.IPAddress), h.Port));
                    }
                    else
                    {
                        string gw;
                        // A gateway that fails RX.IsValidIP is resolved by DNS using the first
                        // address returned. It gets the packet on GatewayPort, not Port.
                        if (!RX.IsValidIP(h.Gateway))
                        {
                            gw = GetIPFromHost(h.Gateway);
                        }
                        else
                        {
                            gw = h.Gateway;
                        }
                        SendUDP(pkt, new IPEndPoint(IPAddress.Parse(gw), h.GatewayPort));
                    }
                }
                catch
                {
                }
            }

            // When the password came from the global setting and not from the host, the whole send
            // runs once more without a password. The nested call has pwd null, so it does not
            // repeat again.
            if (pwd != null && h.SecureOn == null)
            {
                WakeUp(h, null);
            }
        }
        /// <summary>
        /// Sends one datagram on a socket of the endpoint's address family. Failures in connect,
        /// send and close are swallowed.
        /// </summary>
        private static void SendUDP(byte[] bytes, IPEndPoint endPoint)
        {
            Socket socket = new Socket(endPoint.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
            try
            {
                socket.Connect(endPoint);
                socket.Send(bytes, 0, bytes.Length, SocketFlags.None);
            }
            catch
            {
            }
            finally
            {
                //Clean up
                try
                {
                    socket.Close();
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Like SendUDP, but always on an IPv4 socket, created inside the try so a creation failure
        /// is swallowed too.
        /// </summary>
        private static void SendUDP2(byte[] bytes, IPEndPoint endPoint)
        {
            Socket sock = null;
            try
            {
                sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                sock.Connect(endPoint);
                sock.Send(bytes, 0, bytes.Length, SocketFlags.None);
            }
            catch
            {
            }
            finally
            {
                if (sock != null) try
                    {
                        sock.Close();
                    }
                    catch
                    {
                    }
            }
        }

#endregion

#region host lists

        /// <summary>
        /// Runs CompleteHosts over a new WOLFolder's host list and returns that list as an array.
        /// </summary>
        public static WOLHost[] FindHosts()
        {
            WOLFolder folder = new WOLFolder();
            CompleteHosts(folder.Hosts);
            return folder.Hosts.ToArray();
        }
        public static void CompleteHosts(List<WOLHost> hosts)
        {
            // Any INI value other than "0", the empty string included, turns the lookup on.
            bool fhost = WOLApp.INI["FindHost"] != "0";
            bool fgroup = WOLApp.INI["FindGroup"] != "0";

            foreach (WOLHost hst in hosts)
            {
                // A name equal to the IP address counts as unresolved, the way GetARPTable creates
                // hosts. The reverse DNS name replaces it, and a failure keeps the IP.
                if (fhost && hst.Name == hst.IPAddress)
                {
                    DEV.Debug("FindName \"" + hst.Name + "\"", DEV.DebugLevel.Dev); 
                    try
                    {
                        hst.Name = WOL.GetHostFromIP(hst.IPAddress);
                    }
                    catch
                    {
                    }
                    DEV.Debug("FoundName \"" + hst.Name + "\"", DEV.DebugLevel.Dev); 
                }
                // Only hosts with an empty workgroup are looked up, and an exception leaves the
                // field as it was.
                if (fgroup && hst.WorkGroup == "")
                {
                    DEV.Debug("FindGroup \"" + hst.Name + "\"", DEV.DebugLevel.Dev);
                    try
                    {
                        hst.WorkGroup = WOL.GetWorkgroupFromHost(hst);
                    }
                    catch { }
                    DEV.Debug("FoundGroup \"" + hst.WorkGroup + "\"", DEV.DebugLevel.Dev);
                }
            }
        }

        public static string[] FindWorkgroups()
        {
            List<string> wgs = new List<string>();
            return wgs.ToArray();
        }

#endregion	

#region host extended data

        public static string GetWorkgroupFromHost(WOLHost h)
        {
            // A temporary host carries the name and addresses, so GetNBData fills in its own
            // fields and not h's. Only when it yields no workgroup does the name-based overload
            // run.
            WOLHost th = new WOLHost();
            th.Name = h.Name;
            th.IPAddresses.AddRange(h.IPAddresses);
            GetNBData(th);
            if (th.WorkGroup != "") return th.WorkGroup;

            return GetWorkgroupFromHost(h.Name);
        }
        public static string GetWorkgroupFromHost(string host)
        {
			return null;
        }
        public static void GetNBData(WOLHost h)
        {
            return;
        }
        public static WOLHost[] GetARPTable()
        {
            return GetARPTable(false);
        }
        public static WOLHost[] GetARPTable(bool all)
        {
            List<WOLHost> hs = new List<WOLHost>();

            try
            {
                string s = "";
                // A line counts when it matches MATCHARP, or MATCHALLARP when all is true.
                // Replacing it with "$1 $2" and splitting on the space gives parts[0], used as the
                // address, and parts[1], used as the MAC.
                foreach (string it in s.Replace("\r", "").Split("\n".ToCharArray()))
                {
                    if (all ? RX.MATCHALLARP.IsMatch(it) : RX.MATCHARP.IsMatch(it))
                    {
                        string[] parts = RX.PARSEARP.Replace(it, "$1 $2").Split(" ".ToCharArray());
                        WOLHost h = new WOLHost();
                        h.IPAddresses.Add(parts[0]);
                        h.MAC = parts[1].Replace("-", ":");
                        // The name is set to the IP so CompleteHosts later treats it as
                        // unresolved. DynamicIP and NoPing come from two more patterns on the same
                        // line.
                        h.Name = h.IPAddress;
                        h.DynamicIP = RX.MATCHARP.IsMatch(it);
                        h.NoPing = RX.MATCHERRARP.IsMatch(it);
                        hs.Add(h);
                    }
                }
            }
            catch (Exception ex)
            {
               // After an exception, the hosts added so far are still returned.
               DEV.Debug("GetARPTable: " + ex.ToString(), DEV.DebugLevel.Exceptions);
            }
            return hs.ToArray();
        }
        public static string GetMACFromIP(string ip)
        {
            // Only text that passes RX.IsValidIPv4 is parsed; anything else throws.
            if (!RX.IsValidIPv4(ip)) throw new Exception("NDP not yet implemented");
            return GetMACFromIP(IPAddress.Parse(ip));
        }
        public static string GetMACFromIP(IPAddress ipAdr)
        {
            if (ipAdr.AddressFamily == AddressFamily.InterNetworkV6) throw new Exception("NDP not yet implemented");

            //Creates a new byte-array to hold the mac-Address
            Byte[] macAddr = new Byte[6];
            //Not needed but necessary to call the function
            UInt32 macAddrLen = (uint)macAddr.Length;
            int res;
            //Calls the C++-Function SendArp
            if (ipAdr.AddressFamily == AddressFamily.InterNetwork)
            {
                Byte[] ipBytes = ipAdr.GetAddressBytes();
                // GetAddressBytes gives network byte order, and BitConverter keeps that byte
                // layout in the int, which is the form SendARP takes for the address.
                res = SendARP(BitConverter.ToInt32(ipBytes, 0), 0, macAddr, ref macAddrLen);
            }
            else
            {
                res = SendARP((int)ipAdr.Address, 0, macAddr, ref macAddrLen);
            }
            //Converts the Mac-Adress to a readable string
            string resultado = BitConverter.ToString(macAddr, 0, 6).Replace('-', ':');

            // The buffer starts zero-filled, so a call that writes nothing leaves zeros. When the
            // parsed text is only zeros, this throws instead of returning it.
            if (System.Text.RegularExpressions.Regex.IsMatch(RX.ParseMAC(resultado), "^0+$"))
            {
                throw new Exception("NULL MAC");
            }
            //returns the MacAddress as string formated XX:XX:XX:XX:XX:XX
            return resultado;
        }
        public static string GetMACFromHost(string host)
        {
            WOLHost h = new WOLHost();
            h.Name = host;
            h.IPAddresses.AddRange(GetIPsFromHost(host));
            // Resolves every address of the name, then asks ARP for the one that IPv4Address
            // returns.
            return GetMACFromIP(h.IPv4Address);
        }
        public static string GetHostFromIP(string ip)
        {
            return GetHostFromIP(System.Net.IPAddress.Parse(ip));
        }
        public static string GetHostFromIP(System.Net.IPAddress ip)
        {
            return System.Net.Dns.GetHostEntry(ip).HostName;
        }
        public static string GetIPFromHost(string host)
        {
            // Takes the first address in the DNS answer, which may be of either address family.
            return System.Net.Dns.GetHostEntry (host).AddressList[0].ToString ();
        }
        public static string[] GetIPsFromHost(string host)
        {
            List<string> ips = new List<string>();
            foreach (System.Net.IPAddress ip in System.Net.Dns.GetHostEntry(host).AddressList)
                ips.Add(ip.ToString());
            return ips.ToArray();
        }

        public static string GetManufacturer(string mac)
        {
            return "(Unbekannt)";
        }

        public static Dictionary<int, string> DefaultPorts
        {
            get
            {
                if (_DefaultPorts.Count < 1)
                {
                }
                return _DefaultPorts;
            }
        }
#endregion

#region WOL Events

        public static event NetworkHostFoundDelegate NetworkHostFound;
        public static void OnNetworkHostFound(WOLHost h)
        {
            if (WOLApp.WORKSPACE != null)
            {
                // With a workspace open, a host counts as saved when the root folder holds a host
                // with the same MAC. Without one, IsSaved is left unchanged.
                h.IsSaved = WOLApp.WORKSPACE.RootFolder.GetHost(h.MAC, WOLHost.HostIDTypes.MAC) != null;
            }

            // Raised only when a handler is attached, on whichever thread calls this method.
            if (NetworkHostFound != null) NetworkHostFound(h);
        }

#endregion
    }
}
