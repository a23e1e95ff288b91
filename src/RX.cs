using System;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace WOL
{
    /// <summary>
    /// The program's regular expressions and the checks built on them.
    /// </summary>
    public static class RX
    {
        /// <summary>
        /// A language file's name, "WOLT.de.language": $1 is the language code.
        /// </summary>
        public static readonly Regex PARSELANFN = new Regex(@"^WOLT\.(.+)\.language$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Lines of an ARP table, "  192.168.0.5    00-11-22-33-44-55    dynamic": PARSEARP gives
        /// the IP as $1 and the MAC as $2.
        /// </summary>
        public static readonly Regex MATCHALLARP = new Regex(@"^\s*(\d{1,3}\.){3}\d{1,3}\s+\S+\s+\S+\s*$");
        public static readonly Regex MATCHARP = new Regex(@"^\s*(\d{1,3}\.){3}\d{1,3}\s+\S+\s+dynamic\s*$", RegexOptions.IgnoreCase);
        public static readonly Regex PARSEARP = new Regex(@"^\s*(\S+)\s+(\S+)\s+.*$");
        public static readonly Regex MATCHERRARP = new Regex(@"^\s*(\d{1,3}\.){3}\d{1,3}\s+(?!([0-9A-Fa-f]{2}[:-]){5}[0-9A-Fa-f]{2}\s)");

        private static readonly Regex MAC = new Regex(@"^(([0-9A-Fa-f]{2}[:-]){5}[0-9A-Fa-f]{2}|[0-9A-Fa-f]{12})$");
        private static readonly Regex IPV4 = new Regex(@"^((25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)\.){3}(25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)$");
        private static readonly Regex HOSTNAME = new Regex(@"^([A-Za-z0-9]([A-Za-z0-9-]{0,61}[A-Za-z0-9])?)(\.[A-Za-z0-9]([A-Za-z0-9-]{0,61}[A-Za-z0-9])?)*\.?$");

        public static bool IsValidMAC(string mac)
        {
            return mac != null && MAC.IsMatch(mac);
        }

        /// <summary>
        /// The twelve hex digits of a MAC, without its separators.
        /// </summary>
        public static string ParseMAC(string mac)
        {
            return mac.Replace(":", "").Replace("-", "");
        }

        public static bool IsValidIPv4(string ip)
        {
            return ip != null && IPV4.IsMatch(ip);
        }

        public static bool IsValidIP(string ip)
        {
            IPAddress adr;
            return IsValidIPv4(ip) || (ip != null && ip.Contains(":") && IPAddress.TryParse(ip, out adr) && adr.AddressFamily == AddressFamily.InterNetworkV6);
        }

        /// <summary>
        /// A host name as RFC 1123 allows it: labels of up to 63 letters, digits and hyphens, 255
        /// characters at most.
        /// </summary>
        public static bool IsValidHostName(string name)
        {
            return name != null && name.Length <= 255 && HOSTNAME.IsMatch(name);
        }
    }
}
