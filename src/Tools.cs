/*
 * Static helpers used elsewhere in the program. They cover a string splitter that can cap the
 * number of parts, parse wrappers that return zero or DateTime.MinValue instead of throwing, the
 * folder of the running assembly, and a substring search over most text fields of a WOLHost. The
 * members share no state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.IO;

namespace WOL
{
    public static class Tools
    {
        /// <summary>
        /// Uses only the first character of seperator and returns every part, the same as passing a
        /// count of 0 to the overload below.
        /// </summary>
        public static string[] Split(string str, string seperator)
        {
            return Split(str, seperator, 0);
        }
        /// <summary>
        /// A count below 1 means no limit. Otherwise at most count parts come back, and the last
        /// part keeps the rest of the text unsplit, separators included. Trace ("a,b,c", ",", 2):
        /// 'a' is buffered, the comma flushes "a", and with one part stored the remainder "b,c" is
        /// added whole, giving "a" and "b,c". An empty seperator throws, because its first
        /// character is read.
        /// </summary>
        public static string[] Split(string str, string seperator, int count)
        {
            List<string> res = new List<string>();

            if (count < 1)
            {
                res.AddRange(str.Split(new char[] { seperator[0] }));
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < str.Length; i++)
                {
                    // Once count-1 parts are stored, the rest of str from i onward becomes the
                    // final part, so a count of 1 returns str unchanged as one part.
                    if (res.Count < count - 1)
                    {
                        if (str[i] == seperator[0])
                        {
                            res.Add(sb.ToString());
                            sb = new StringBuilder();
                        }
                        else sb.Append(str[i].ToString());
                    }
                    else
                    {
                        res.Add(str.Substring(i));
                        break;
                    }
                }
                // With fewer separators than count-1 the text after the last one is still a part;
                // ("a,b", ",", 5) gives "a" and "b".
                if (res.Count < count) res.Add(sb.ToString());
            }
            return res.ToArray();
        }
        /// <summary>
        /// Any failure, null input included, leaves 0, so the caller cannot tell a parsed zero from
        /// bad input. Parsing follows the current culture, as do the decimal, double and date
        /// variants below.
        /// </summary>
        public static void TryParseInt(string str, out int res)
        {
            try
            {
                res = int.Parse(str);
            }
            catch
            {
                res = 0;
            }
        }

        public static void TryParseDecimal(string str, out decimal res)
        {
            try
            {
                res = decimal.Parse(str);
            }
            catch
            {
                res = 0;
            }
        }

        public static void TryParseDouble(string str, out double res)
        {
            try
            {
                res = double.Parse(str);
            }
            catch
            {
                res = 0;
            }
        }



        /// <summary>
        /// Unparseable or null text gives DateTime.MinValue rather than zero.
        /// </summary>
        public static void TryParseDateTime(string str, out DateTime res)
        {
            try
            {
                res = DateTime.Parse(str);
            }
            catch
            {
                res = DateTime.MinValue;
            }
        }

        public static string ApplicationFolder
        {
            get
            {
                // CodeBase is a URI, so it is turned back into a local path through Uri before its
                // directory is taken.
                return Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
            }
        }

        /// <summary>
        /// A null host matches nothing, while an empty, null or all-whitespace query matches every
        /// host.
        /// </summary>
        public static bool IsMatch(WOLHost h, string query, bool searchWorkGroup)
        {

            if (h == null)
            {
                return false;
            }
            else if (query == "" || query == null)
            {
                return true;
            }
            else if (System.Text.RegularExpressions.Regex.IsMatch(query, @"^\s+$"))
            {
                return true;
            }
            else
            {
                // Text fields are lower-cased before Contains but query is not, so letters match
                // regardless of case only when the query is lower case. The dates are compared in
                // their default ToString form. The IP addresses are joined with spaces so one
                // Contains covers all of them.
                bool titles =
                            h.Name.ToLower().Contains(query) ||
                            h.MAC.ToLower().Contains(query) ||
                            h.Manufacturer.ToLower().Contains(query) ||
                            h.Hardware.ToLower().Contains(query) ||
                            h.Added.ToString().Contains(query) ||
                            h.Updated.ToString().Contains(query) ||
                            h.LastOnline.ToString().Contains(query) ||
                            h.LastOffline.ToString().Contains(query) ||
                            h.LastPing.ToString().Contains(query) ||
                            h.OnlineTime.ToLower().Contains(query) ||
                            h.OfflineTime.ToLower().Contains(query) ||
                            h.FullFolderName.ToLower().Contains(query) ||
                            h.Comment.ToLower().Contains(query) ||
                            h.URL.ToLower().Contains(query) ||
                            h.DeviceType.ToLower().Contains(query) ||
                            h.GatewayView.ToLower().Contains(query) ||
                            String.Join(" ", h.IPAddresses.ToArray()).ToLower().Contains(query) ||
                            h.Connection.ToLower().Contains(query);

                // The work group fields are searched only when the caller asks for it.
                if (searchWorkGroup)
                {
                    return titles ||
                            h.WorkGroup.ToLower().Contains(query) ||
                            h.WorkGroupView.ToLower().Contains(query);
                }

                return titles;
            }
        }
    }
}
