/*
 * Turns objects into text and back, in the form EncodeData builds and DecodeData reads: a Base64
 * settings block (or "-" when it is empty), then space-separated entries that EncodeObjects writes
 * as identifier, colon and Base64 of a child's own text. Save and GetData gzip an object's GetData
 * text into a file or byte array. Load and SetData unzip it and hand the text to DecodeData. Every
 * text-to-byte step uses Encoding.Default, so text read back matches what was written only under
 * the same code page.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace WOL
{
	public static class ObjectSerializer
	{
		public class DeserializedObject
		{
			private IniFile _Settings;
			private String[] _Objects;
			public DeserializedObject(IniFile settings, String[] objects)
			{
				_Settings = settings;
				_Objects = objects;
			}
			public IniFile Settings { get { return _Settings; } }
			public String[] Objects { get { return _Objects; } } 
		}
		
		/// <summary>
		/// Any existing file is removed first. The object's GetData text must already be in
		/// EncodeData form, or Load cannot read it back.
		/// </summary>
		public static void Save(IObjectSerializable obj, string fileName)
		{
			if (File.Exists(fileName)) File.Delete(fileName);
			try
			{
				using (FileStream s = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
				{
					GZip.Compress(s, System.Text.Encoding.Default.GetBytes(obj.GetData()));
					s.Close();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally{}
		}
		public static DeserializedObject Load(string fileName)
		{
            DeserializedObject dobj;
			using (FileStream s = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
                byte[] data = GZip.Decompress(s);
                dobj = DecodeData(System.Text.Encoding.Default.GetString(data, 0, data.Length));
				s.Close();
			}
            return dobj;
		}

        public static byte[] GetData(IObjectSerializable obj)
        {
            using (MemoryStream m = new MemoryStream())
            {
                GZip.Compress(m, Encoding.Default.GetBytes(obj.GetData()));
                return m.ToArray();
            }
        }

        /// <summary>
        /// Byte-array counterpart of Load, taking what GetData returns.
        /// </summary>
        public static DeserializedObject SetData(byte[] data)
        {
            using(MemoryStream m = new MemoryStream(data))
            {
                m.Position = 0;
                byte[] dec = GZip.Decompress(m);
                return DecodeData(Encoding.Default.GetString(dec, 0, dec.Length));
            }
        }

		public static String EncodeData(IniFile settings, String[] objects)
		{
			String ser = settings.AsString;
			// A "-" holds the first slot when settings are empty but objects follow, so DecodeData
			// does not take the first object for settings. Empty settings with no objects fall to
			// the else branch, where Base64 of no bytes is "", and the check below returns an
			// empty string.
			if (ser == "" && objects.Length > 0) ser = "-";
			else ser = Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(ser));

			if (ser == "" && objects.Length < 1) return "";
			else
			{
				StringBuilder sb = new StringBuilder();
				// With settings but no objects, the result ends in one space, which DecodeData
				// trims.
				sb.Append(ser + " ");
				sb.Append(String.Join(" ", objects));
				return sb.ToString();
			}
		}
		public static String[] EncodeObjects(IObjectSerializable[] objects, String identifier)
		{
			if (objects.Length < 1) return new string[0];
			else
			{
				List<String> objs = new List<String>();
                foreach (IObjectSerializable obj in objects)
                {
					String t = obj.GetData();
					// Each entry becomes identifier:Base64, so it holds no space and fits the
					// space-separated list, and objects whose GetData is empty are dropped. The
					// identifier must hold no space or colon, since DecodeObjects cuts at the
					// first colon.
					if (t != "") objs.Add(identifier + ":" + Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(t)));
				}
				return objs.ToArray();
			}
		}

		public static DeserializedObject DecodeData(string data)
		{
            if (data == "")
            {
                return new DeserializedObject(new IniFile(), new string[0]);
            }
			// The space after settings with no objects is no empty object.
			string[] parts = data.TrimEnd(' ').Split(" ".ToCharArray());
			IniFile settings;
			// "-" stands for empty settings, as EncodeData writes them.
			if (parts[0] != "-")
			{
				byte[] ser64 = Convert.FromBase64String(parts[0]);
				String ser = System.Text.Encoding.Default.GetString(ser64, 0, ser64.Length);
	
				settings = IniFile.FromString(ser);
			}
			else settings = new IniFile();
            // Every part after the first is an object entry, kept in its original order.
            if (parts.Length > 1)
            {
                List<String> till = new List<string>(parts);
                till.RemoveAt(0);
                return new DeserializedObject(settings, till.ToArray());
            }
            else return new DeserializedObject(settings, new string[0]);
		}
		public static DeserializedObject[] DecodeObjects(String[] objects, String identifier)
		{
			if (objects.Length < 1) return new DeserializedObject[0];
            else
            {
                List<DeserializedObject> objs = new List<DeserializedObject>();
                foreach (String obj in objects)
                {
                    // Entries with another identifier are skipped, so one list can carry several
                    // kinds of objects.
                    if (obj.StartsWith(identifier + ":"))
                    {
                        String ser = obj.Substring(obj.IndexOf(":") + 1);
                        byte[] ser64 = Convert.FromBase64String(ser);
                        ser = System.Text.Encoding.Default.GetString(ser64, 0, ser64.Length);
                        DeserializedObject dobj = DecodeData(ser);
                        // A child that decodes to no settings keys and no objects is dropped,
                        // matching EncodeObjects, which writes no empty data.
                        if (dobj.Objects.Length > 0 || dobj.Settings.Keys.Length > 0) objs.Add(dobj);
                    }
                }
                return objs.ToArray();
            }
		}
	}
}
