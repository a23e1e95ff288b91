/*
 * Describes a kind of device by name, GUID, and a 16- and a 32-pixel icon, and stores it as
 * ObjectSerializer text. A missing icon is made on first read, scaled from the other size when
 * that is set, and then cached. Built-in types are decoded from INI keys starting with DeviceType_
 * on every access, and AllTypes adds the workspace's types after them, so lookups compare GUIDs,
 * not references. GetData writes the name, GUID and both icons as Base64 PNG, and SetData reads
 * the same keys back, replacing the GUID made at construction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace WOL
{
    public class WOLDeviceType : IObjectSerializable
    {
        private string _Name = "";
        /// <summary>
        /// Each new instance gets a fresh GUID until SetData overwrites it with the stored one.
        /// </summary>
        private string _GUID = Guid.NewGuid().ToString();
        private Image _SmallIcon = null;
        private Image _BigIcon = null;
        private bool _Default = false;
        /// <summary>
        /// Guards the name, default flag and icon fields in the accessors below.
        /// </summary>
        private readonly object THREADLOCK = new object();

        public WOLDeviceType()
        {
        }

        // public projectional helper

        public string DefaultView { get { return (Default ? "X" : "-"); } }

        // public fields

        public bool Default { get { lock (THREADLOCK) return _Default; } set { lock (THREADLOCK) _Default = value; } }
        public string Name { get { lock (THREADLOCK) return _Name; } set { lock (THREADLOCK) _Name = value; } }
        public string GUID { get { return _GUID; } }
        public Image SmallIcon {
            get
            {
                lock (THREADLOCK)
                {
                    // A missing small icon becomes a blank 16x16 bitmap, with the top-left 32x32
                    // of the big icon scaled into it when one is set. It is then cached, so a big
                    // icon set later does not change it.
                    if (_SmallIcon == null)
                    {
                        _SmallIcon = DefaultSmallIcon;
                        if (_BigIcon != null)
                        {
                            using (Graphics g = Graphics.FromImage(_SmallIcon))
                                g.DrawImage(_BigIcon,
                                    new Rectangle(0, 0, 16, 16),
                                    new Rectangle(0, 0, 32, 32),
                                    GraphicsUnit.Pixel);
                        }
                    }
                    return _SmallIcon;
                }
            }
            set { lock (THREADLOCK) _SmallIcon = value; }
        }
        public Image BigIcon { get
            {
                lock (THREADLOCK)
                {
                    // The reverse case: a 16x16 small icon is scaled up to 32x32. If both are
                    // missing, whichever getter runs first stores a blank image, and the other is
                    // then drawn from that blank one.
                    if (_BigIcon == null)
                    {
                        _BigIcon = DefaultBigIcon;
                        if (_SmallIcon != null)
                        {
                            using (Graphics g = Graphics.FromImage(_BigIcon))
                                g.DrawImage(_SmallIcon,
                                    new Rectangle(0, 0, 32, 32),
                                    new Rectangle(0, 0, 16, 16),
                                    GraphicsUnit.Pixel);
                        }
                    }
                    return _BigIcon;
                }
            }
            set { lock (THREADLOCK) _BigIcon = value; } 
        }

        // public statics

        public static Image DefaultSmallIcon { get { return new Bitmap(16, 16); } }
        /// <summary>
        /// Both default icons are new blank bitmaps on every call, so drawing into one changes no
        /// shared image.
        /// </summary>
        public static Image DefaultBigIcon { get { return new Bitmap(32, 32); } }

        public static List<WOLDeviceType> Defaults
        {
            get
            {
                List<WOLDeviceType> types = new List<WOLDeviceType>();
                // Each INI key beginning with DeviceType_ holds one type in EncodeData form. A new
                // list of new objects is built on every read.
                foreach (string k in WOLApp.INI.Keys)
                {
                    if (k.StartsWith("DeviceType_"))
                    {
                        WOLDeviceType wt = new WOLDeviceType();
                        // SetData leaves the Default flag alone, so setting it before the data
                        // keeps it.
                        wt.Default = true;
                        ((IObjectSerializable)wt).SetData(ObjectSerializer.DecodeData(WOLApp.INI[k]));
                        types.Add(wt);
                    }
                }
                return types;
            }
        }
        public static List<WOLDeviceType> AllTypes
        {
            get
            {
                List<WOLDeviceType> types = new List<WOLDeviceType>();
                if (WOLApp.WORKSPACE != null)
                {
                    List<string> gs = new List<string>();
                    // Built-in types come first and keep their places. A workspace type whose GUID
                    // is already listed is skipped, so on a clash the built-in one wins.
                    types.AddRange(Defaults);
                    foreach (WOLDeviceType dt in types)
                        gs.Add(dt.GUID);
                    foreach (WOLDeviceType dt in WOLApp.WORKSPACE.RootFolder.DeviceTypes)
                    {
                        if (!gs.Contains(dt.GUID))
                        {
                            types.Add(dt);
                            gs.Add(dt.GUID);
                        }
                    }
                }
                else
                {
                    types.AddRange(Defaults);
                }
                return types;
            }
        }
        
        public static WOLDeviceType GetDeviceType(string guid)
        {
            // Searches the built-in types only; GetAllDeviceType below also covers the workspace.
            foreach (WOLDeviceType t in WOLDeviceType.Defaults)
                if (t.GUID == guid) return t;
            return null;
        }

        public static WOLDeviceType GetAllDeviceType(string guid)
        {
            foreach (WOLDeviceType t in AllTypes)
                if (t.GUID == guid) return t;
            return null;
        }

        public static int GetTypeIndex(string guid)
        {
            List<WOLDeviceType> types = new List<WOLDeviceType>();
            types.AddRange(AllTypes);
            // Returns the position in AllTypes order (built-in types first), or -1 when no GUID
            // matches.
            for (int i = 0; i < types.Count; i++)
            {
                if (types[i].GUID == guid) return i;
            }
            return -1;
        }

        // implementations
        string IObjectSerializable.GetData()
        {
            IniFile settings = new IniFile();
            settings["Name"] = Name;
            settings["GUID"] = _GUID;
            using (System.IO.MemoryStream mem = new System.IO.MemoryStream())
            {
                // Reading through the properties, not the fields, fills in a missing icon before
                // it is saved.
                SmallIcon.Save(mem, System.Drawing.Imaging.ImageFormat.Png);
                settings["SmallIcon"] = Convert.ToBase64String(mem.ToArray());
            }
            using (System.IO.MemoryStream mem = new System.IO.MemoryStream())
            {
                BigIcon.Save(mem, System.Drawing.Imaging.ImageFormat.Png);
                settings["BigIcon"] = Convert.ToBase64String(mem.ToArray());
            }

            // With no child objects, the result is the Base64 settings followed by one trailing
            // space.
            return ObjectSerializer.EncodeData(settings, new string[0]);
        }
        void IObjectSerializable.SetData(string data)
        {
            ObjectSerializer.DeserializedObject dobj = ObjectSerializer.DecodeData(data);
            ((IObjectSerializable)this).SetData(dobj.Settings, dobj.Objects);
        }
        void IObjectSerializable.SetData(ObjectSerializer.DeserializedObject dobj)
        {
            ((IObjectSerializable)this).SetData(dobj.Settings, dobj.Objects);
        }
        void IObjectSerializable.SetData(IniFile settings, string[] objects)
        {
            // The stored GUID replaces the one made at construction, so a decoded type keeps its
            // identity.
            this._Name = settings["Name"];
            this._GUID = settings["GUID"];
            // Each icon comes back from its Base64 PNG text. The using blocks free the stream and
            // the temporary bitmap once the copy exists.
            using(System.IO.MemoryStream mem = new System.IO.MemoryStream(Convert.FromBase64String(settings["SmallIcon"])))
            using (Bitmap icon = new Bitmap(mem))
            {
                // A copy, because a bitmap read from a stream needs that stream as long as it lives.
                this._SmallIcon = new Bitmap(icon);
            }
            using (System.IO.MemoryStream mem = new System.IO.MemoryStream(Convert.FromBase64String(settings["BigIcon"])))
            using (Bitmap icon = new Bitmap(mem))
            {
                this._BigIcon = new Bitmap(icon);
            }
        }
    }
}
