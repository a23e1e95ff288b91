/*
 * Holds settings as two parallel lists of keys and values and converts them to and from INI text,
 * where a key "G.k" is written as k under a [G] header. Load reads a file through FromString,
 * which parses each line, stores every pair under its bare key and, inside a group, also under its
 * group-qualified key, and then calls Decrypt. Save writes AsString, which encrypts the values in
 * place, builds the text and decrypts them again. When a password is set, every value is encrypted
 * with it, and an "Encryption" key holds the password encrypted with itself; Decrypt uses that key
 * to test a password, asking the user through a dialog when none is known. The properties and
 * AsString share one lock object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace WOL
{
    public class IniFile : IObjectSerializable
    {
        /// <summary>
        /// _Keys and _Values are parallel: the value of _Keys[i] is _Values[i], so every add or
        /// removal must change both lists at the same index.
        /// </summary>
        private List<String> _Keys = new List<String>();
        private List<String> _Values = new List<String>();
        private String _FileName = "";
        /// <summary>
        /// Null means values are saved unencrypted; for Decrypt, null means the password is unknown
        /// and must be asked for.
        /// </summary>
        private String _Password = null;
        private readonly Object THREADLOCK = new Object();

        /// <summary>
        /// Matches a non-empty bracketed name after optional whitespace, with any text allowed
        /// after the closing bracket; GETGROUPHEADER captures that name.
        /// </summary>
        private static readonly Regex ISGROUPHEADER = new Regex(@"^\s*\[[^\]]+\].*$", RegexOptions.Compiled);
        private static readonly Regex GETGROUPHEADER = new Regex(@"^\s*\[([^\]]+)\].*$", RegexOptions.Compiled);
        /// <summary>
        /// Treats a line as a comment when, after whitespace, it starts with #, an apostrophe, a
        /// slash or a literal | (the character class contains it).
        /// </summary>
        private static readonly Regex ISCOMMENT = new Regex(@"^\s*[#|\'|\/]+", RegexOptions.Compiled);
        /// <summary>
        /// Needs a key with no '=' and at least one character after the '=', so a line such as
        /// "key=" with an empty value is skipped when parsing.
        /// </summary>
        private static readonly Regex ISVALIDPAIR = new Regex(@"^\s*[^=]+=.+$", RegexOptions.Compiled);

        public IniFile()
        { }

        public IniFile(String fileName)
        {
            this.FileName = fileName;
        }

        public IniFile(String fileName, Boolean load)
        {
            this.FileName = fileName;
            if (load) this.Load(fileName);
        }

        public String Password
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _Password;
                }
            }
            set
            {
                lock (THREADLOCK)
                {
                    _Password = value;
                }
            }
        }

        /// <summary>
        /// A missing key reads as "", so "" stands for both absent and empty. Setting "" or null
        /// removes the key from both lists, and setting an existing key overwrites it, so a key
        /// never appears twice.
        /// </summary>
        public String this[String key]
        {
            get
            {
                lock (THREADLOCK)
                {
                    if (!_Keys.Contains(key))
                    {
                        return "";
                    }

                    return _Values[_Keys.IndexOf(key)];
                }
            }
            set
            {
                lock (THREADLOCK)
                {
                    if (value == "" || value == null)
                    {
                        if (!_Keys.Contains(key))
                        {
                            return;
                        }

                        Int32 i = _Keys.IndexOf(key);
                        _Keys.RemoveAt(i);
                        _Values.RemoveAt(i);
                        return;
                    }

                    if (_Keys.Contains(key))
                    {
                        _Values[_Keys.IndexOf(key)] = value;
                    }
                    else
                    {
                        _Keys.Add(key);
                        _Values.Add(value);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a copy, so Encrypt and Decrypt can loop over it while the indexer changes the
        /// lists.
        /// </summary>
        public String[] Keys
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _Keys.ToArray();
                }
            }
        }

        public String[] Values
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _Values.ToArray();
                }
            }
        }

        public String FileName
        {
            get
            {
                lock (THREADLOCK)
                {
                    return _FileName;
                }
            }
            set
            {
                lock (THREADLOCK)
                {
                    // Null is stored as "", which is why Save, Load and Decrypt test for "" only.
                    _FileName = value != null ? value : "";
                }
            }
        }

        /// <summary>
        /// Encrypts the values in place under the lock, builds the text, and decrypts again in
        /// finally, so the in-memory values are plain afterwards even if building throws. Because
        /// Encrypt runs first, the "Encryption" and "EncryptionApp" keys are part of the output.
        /// Example: "Name"="x" and "A.p"="1" give "Name=x\r\n[A]\r\np=1\r\n".
        /// </summary>
        public String AsString
        {
            get
            {
                lock (THREADLOCK)
                {
                    Encrypt();
                    try
                    {
                        StringBuilder bldr = new StringBuilder();
                        // Sorting keeps keys that share a group prefix next to each other, so each
                        // [GRP] header is written only once. For example, "A.x" and "A.y" come out
                        // under a single [A] header as x and y. Keys with no dot come first, before
                        // any header.
                        List<String> keys = new List<String>(_Keys);
                        keys.Sort(delegate(String a, String b) { return a.Contains(".") == b.Contains(".") ? a.CompareTo(b) : (a.Contains(".") ? 1 : -1); });
                        String GRP = "";

                        foreach (String key in keys)
                        {
                            String rkey = key;

                            if (key.Contains("."))
                            {
                                String[] kparts = Tools.Split(key, ".", 2);
                                if (kparts[0] != GRP)
                                {
                                    GRP = kparts[0];
                                    bldr.Append("[" + GRP + "]\r\n");
                                }
                            }

                            // Dotless keys sort first, so GRP is still "" for them and they keep
                            // their full name; keys inside the current group lose the group
                            // prefix.
                            if (GRP != "")
                            {
                                if (key.StartsWith(GRP + "."))
                                {
                                    String[] kparts = Tools.Split(key, ".", 2);
                                    rkey = kparts[1];
                                }
                            }

                            // Reads through the indexer, which takes the same lock again; that is
                            // allowed because a lock is reentrant on the same thread.
                            String value = this[key];

                            // A value with a line break would split the entry, so it is written as
                            // "key$=" plus the Base64 of its default-encoding bytes; FromString
                            // reverses this.
                            if (value.Contains("\n"))
                            {
                                bldr.Append(rkey + "$=" + Convert.ToBase64String(Encoding.Default.GetBytes(value)) + "\r\n");
                            }
                            else
                            {
                                bldr.Append(rkey + "=" + value + "\r\n");
                            }
                        }

                        System.Diagnostics.Debug.WriteLine(bldr.ToString());
                        return bldr.ToString();
                    }
                    finally
                    {
                        Decrypt();
                    }
                }
            }
        }

        public bool Save()
        {
            return this.Save(this.FileName);
        }

        /// <summary>
        /// FileName is set before any check, so a failed save still changes it. Returns false for
        /// an empty name and for any exception while deleting or writing.
        /// </summary>
        public bool Save(string fileName)
        {
            try
            {
                this.FileName = fileName;

                if (this.FileName == "")
                {
                    return false;
                }

                if (File.Exists(this.FileName))
                {
                    File.Delete(this.FileName);
                }

                using (StreamWriter sw = new StreamWriter(this.FileName, false, Encoding.Default))
                {
                    sw.Write(this.AsString);
                    sw.Close();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool Load()
        {
            return this.Load(this.FileName);
        }

        /// <summary>
        /// Parses into a temporary instance and only replaces the lists and password on success, so
        /// a failed parse keeps the current keys. An empty name or a missing file returns false and
        /// leaves Password unchanged; a failed parse sets Password to "" and clears FileName.
        /// </summary>
        public bool Load(String fileName)
        {
            try
            {
                FileName = fileName;

                if (this.FileName == "")
                {
                    return false;
                }

                if (!File.Exists(this.FileName))
                {
                    return false;
                }

                IniFile ini = null;
                using (StreamReader sr = new StreamReader(this.FileName, Encoding.Default))
                {
                    try
                    {
                        // FromString throws when decryption is refused or fails; the exception is
                        // logged here so ini stays null.
                        ini = FromString(sr.ReadToEnd(), this.FileName);
                    }
                    catch (Exception e)
                    {
                        DEV.Debug(e.ToString(), DEV.DebugLevel.Exceptions);
                    }

                    sr.Close();
                }

                if (ini == null)
                {
                    Password = "";
                    FileName = "";
                    return false;
                }

                // The parsed instance's lists are taken over as they are, not copied.
                _Keys = ini._Keys;
                _Values = ini._Values;
                Password = ini.Password;
                return true;
            }
            catch (Exception ex)
            {
                DEV.Debug(ex.ToString(), DEV.DebugLevel.Exceptions);
                return false;
            }
        }

        public static IniFile FromString(String str)
        {
            return FromString(str, "");
        }

        /// <summary>
        /// Removes carriage returns, splits on "\n", and keeps the last header in GRP for all
        /// following lines. Example: "[Net]\nport=9" stores "port"="9" and "Net.port"="9". The new
        /// instance has no password, so encrypted content makes Decrypt show the dialog; a refusal
        /// throws.
        /// </summary>
        public static IniFile FromString(String str, String fileName)
        {
            IniFile ini = new IniFile();
            ini.FileName = fileName;
            String GRP = "";

            foreach (String line in Tools.Split(str.Replace("\r", ""), "\n"))
            {
                Boolean isHeader = ISGROUPHEADER.IsMatch(line);
                Boolean isCmnt = ISCOMMENT.IsMatch(line);
                Boolean isPair = ISVALIDPAIR.IsMatch(line);

                if (isPair && !isCmnt && !isHeader)
                {
                    String[] pair = Tools.Split(line.Trim(), "=", 2);

                    // A trailing $ marks a Base64 value; if decoding fails, the catch keeps the
                    // key with its $ and the raw text as value.
                    if (pair[0].EndsWith("$"))
                    {
                        try
                        {
                            Byte[] valueParts = Convert.FromBase64String(pair[1]);
                            pair[1] = Encoding.Default.GetString(valueParts, 0, valueParts.Length);
                            pair[0] = pair[0].Substring(0, pair[0].Length - 1);
                        }
                        catch {}
                    }
                    ini[pair[0]] = pair[1];
                    if (GRP != "")
                        ini[GRP + "." + pair[0]] = pair[1];
                }
                else if (isHeader)
                {
                    GRP = GETGROUPHEADER.Replace(line, "$1");
                }
            }

            if (!ini.Decrypt())
            {
                throw new Exception("Decryption failed");
            }

            return ini;
        }

        /// <summary>
        /// With a null password, the marker keys are removed so the text is written plain.
        /// Otherwise each value is encrypted in place, then "Encryption" gets the password
        /// encrypted with itself and "EncryptionApp" gets the marker Decrypt checks. The key list
        /// is read before the markers are added, so they are not encrypted twice.
        /// </summary>
        public void Encrypt()
        {
            if (Password == null)
            {
                this["Encryption"] = "";
                this["EncryptionApp"] = "";
                return;
            }

            RijndaelCrypter2 C = new RijndaelCrypter2(Password);

            foreach (String key in Keys)
            {
                this[key] = C.Encrypt(this[key]);
            }

            this["Encryption"] = C.Encrypt(Password);
            this["EncryptionApp"] = "PPC";
        }

        /// <summary>
        /// No "Encryption" key means the values are plain, so it returns true. With no known
        /// password, the user types one in a dialog; it counts as correct when decrypting the
        /// "Encryption" value does not throw, and cancel or a throw returns false. With a known
        /// password, the "EncryptionApp" marker must match or it returns false.
        /// </summary>
        public bool Decrypt()
        {
            if (this["Encryption"] == "")
            {
                return true;
            }

            RijndaelCrypter2 C;
            if (Password == null)
            {
                try
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    using (PasswordDialog pwdDialog = new PasswordDialog(FileName != "" ? Path.GetFileName(FileName) : null))
                    {
                        if (Program.Splash != null)
                        { Program.Splash.CloseWin = true; }

                        pwdDialog.ShowDialog();

                        if (pwdDialog.Canceled)
                        {
                            return false;
                        }

                        try
                        {
                            C = new RijndaelCrypter2(pwdDialog.iPwd.Text);
                            C.Decrypt(this["Encryption"]);
                            Password = pwdDialog.iPwd.Text;
                        }
                        catch 
                        {
                            return false;
                        }
                    }
                }
                finally
                {
                    // Runs on every path, including cancel and a wrong password, so the wait
                    // cursor is always reset.
                    GC.Collect();
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }
            }
            else
            {
                if (this["EncryptionApp"] != "PPC")
                {
                    return false;
                }

                this["EncryptionApp"] = "";
                C = new RijndaelCrypter2(Password);
            }

            // The markers are removed before the loop so they are not decrypted as ordinary
            // values.
            this["Encryption"] = "";
            this["EncryptionApp"] = "";

            foreach (String key in Keys)
            {
                this[key] = C.Decrypt(this[key]);
            }

            return true;
        }

        #region IObjectSerializable Members

        String IObjectSerializable.GetData()
        {
            // Encodes this object with no child objects.
            return ObjectSerializer.EncodeData(this, new String[0]);
        }

        void IObjectSerializable.SetData(String data)
        {
            ObjectSerializer.DeserializedObject dobj = ObjectSerializer.DecodeData(data);
            ((IObjectSerializable)this).SetData(dobj.Settings, dobj.Objects);
        }

        /// <summary>
        /// Takes over the lists of the given settings instance without copying them; Password and
        /// FileName are left as they were.
        /// </summary>
        void IObjectSerializable.SetData(IniFile settings, String[] objects)
        {
            this._Keys = settings._Keys;
            this._Values = settings._Values;
        }

        void IObjectSerializable.SetData(ObjectSerializer.DeserializedObject dobj)
        {
            ((IObjectSerializable)this).SetData(dobj.Settings, dobj.Objects);
        }

        #endregion
    }
}
