/*
 * Shows a topmost status window while it interprets one incoming text message as remote wake
 * commands. Loading the form starts a timer whose single tick does all the work, so the window is
 * visible before processing begins; each step appends to the status label and to a reply text. The
 * body is split on spaces: one-letter words select a command and longer words are its arguments,
 * which are woken by host name, MAC, IP or folder. Afterwards the message is marked read and a
 * reply may be sent to the sender. Only then may the window close.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Microsoft.WindowsMobile.PocketOutlook;

namespace WOL
{
    public partial class SMS : Form
    {
        /// <summary>
        /// The message being handled; it is read on the tick and marked read when handling is done.
        /// </summary>
        private SmsMessage msg=null;
        /// <summary>
        /// Stays false until handling finishes; SMS_Closing uses it to refuse any close before
        /// then.
        /// </summary>
        private bool CloseWin=false;

        public SMS(SmsMessage m)
        {
            msg=m;
            InitializeComponent();
            SetLanguage();
            
            // OK is the default result; it is switched to Cancel only when the message contains
            // the exit command.
            DialogResult=DialogResult.OK;
            // The close link is shown now but stays disabled until the handler's finally block
            // enables it.
            bClose.Visible=true;
        }

        private void SetLanguage()
        {
            this.Text = Language.GetString("LSMSHandler");
            bClose.Text = Language.GetString("LClose");
        }

        private void SMS_Load(object sender, EventArgs e)
        {
            this.Show();
            this.BringToFront();
            this.Activate();

            // Processing is deferred to the timer tick so that the shown and activated window
            // paints first.
            HandlerTimer.Enabled=true;
        }

        private void HandlerTimer_Tick(object sender, EventArgs e)
        {
            // Disabled first so the handler runs exactly once even though the timer would
            // otherwise keep firing.
            HandlerTimer.Enabled=false;

            lStatus.Text=Language.GetString("HandlingSMSFrom")+" "+msg.From+"...";
            // DoEvents lets the label repaint, because all the work runs on the UI thread; the
            // same call follows each later status update.
            Application.DoEvents();

            bool ExitWolt=false;
            bool ForceResponse=false;

            try
            {
                #region Handle

                // Splitting on single spaces means consecutive spaces produce empty words, which
                // have length zero and so fall into the argument branch.
                List<string> l=new List<string>();
                
                l.AddRange(msg.Body.Split(' '));

                // Current command letter; it persists across the following arguments, so "W pc1
                // pc2" wakes both hosts.
                string c="";

                string HandlerMessage="";

                // Last word that resolved to a host under the current command letter, cleared
                // whenever a new letter appears; an unknown IP borrows it as its MAC.
                string LastParam="";

                // handle single commands (such as W, F, X and R)
                for (int z=1;z<l.Count;z++)
                {
                    // The index starts at 1, so the first word of the body is never interpreted,
                    // and any one-character word counts as a command. For "Hi W pc1 pc2 R" the
                    // words are Hi, W, pc1, pc2 and R: W selects wake, pc1 and pc2 are woken, and
                    // R forces a reply.
                    if (l[z].Length==1) // command
                    {
                        c=l[z].ToLower();
                        LastParam="";

                        // Exit stops parsing at once; any words after it are ignored.
                        if (c=="x") // exit
                        {
                            lStatus.Text+="\r\n"+Language.GetString("ExitWolt");
                            HandlerMessage+=Language.GetString("WoltExit");
                            Application.DoEvents();

                            // signal the service that we want to exit
                            msg.Read=true;
                            ExitWolt=true;
                            break;
                        }
                        else if (c=="r") // respond
                        {
                            // R only sets the flag; the reply condition after the loop honours it.
                            ForceResponse=true;
                            lStatus.Text+="\r\n"+Language.GetString("ResponseForced");
                            HandlerMessage+=Language.GetString("ResponseForced")+"\n";
                            Application.DoEvents();
                        }
                        else if (c=="w" && z==(l.Count-1)) // last word in message?
                        {
                            // W with nothing after it ends parsing with a missing-parameter note;
                            // other one-letter words, including F, only set c here and are checked
                            // when an argument follows.
                            lStatus.Text+="\r\n"+Language.GetString("MissingParameters");
                            Application.DoEvents();
                            DEV.Debug("Missing parameters",DEV.DebugLevel.Dev);
                            HandlerMessage+=Language.GetString("MissingParameters");
                            break;
                        }
                    }
                    else // string
                    {
                        // An argument seen before any command letter aborts parsing.
                        if (c=="")
                        {
                            lStatus.Text+="\r\n"+Language.GetString("MissingCommand");
                            Application.DoEvents();
                            DEV.Debug("Missing command",DEV.DebugLevel.Dev);
                            HandlerMessage+=Language.GetString("MissingCommand");
                            break;
                        }

                        // Only W and F take arguments; an argument after R or any other letter
                        // aborts parsing, with the letter quoted in the reply.
                        if (c!="w" && c!="f")
                        {
                            lStatus.Text+="\r\n"+Language.GetString("InvalidCommand");
                            Application.DoEvents();
                            DEV.Debug("Invalid command",DEV.DebugLevel.Dev);
                            HandlerMessage+=Language.GetString("InvalidCommand")+": \""+c+"\"";
                            break;
                        }

                        if (c=="w") // wake
                        {
                            WOLHost h=null;                                

                            // Lookup order is name, then MAC, then IP; each later step runs only
                            // if the earlier ones produced no host.
                            if (RX.IsValidHostName(l[z])) // hostname
                            {
                                // Names are matched upper-cased, and only the first match is
                                // woken.
                                WOLHost[] hosts=WOLApp.WORKSPACE.RootFolder.GetHosts(l[z].ToUpper(),WOLHost.HostIDTypes.Name);
                                
                                if (hosts.Length>0)
                                {
                                    h=hosts[0];
                                }
                            }

                            if (h==null)
                            {
                                if (RX.IsValidMAC(l[z])) // MAC
                                {
                                    // MACs are looked up lower-cased; an unknown but well-formed
                                    // MAC still yields a temporary host, so the wake packet can be
                                    // sent.
                                    h=WOLApp.WORKSPACE.RootFolder.GetHost(l[z].ToLower(),WOLHost.HostIDTypes.MAC);
                                    
                                    if (h==null) // MAC not found in database
                                    {
                                        h=new WOLHost(); // try to wake up with raw MAC
                                        h.Name=l[z];
                                        h.MAC=l[z];
                                    }
                                }
                            }

                            if (h==null)
                            {
                                if (RX.IsValidIP(l[z])) // IP
                                {
                                    h=WOLApp.WORKSPACE.RootFolder.GetHost(l[z].ToLower(),WOLHost.HostIDTypes.IP);
                                    
                                    if (h==null) // IP not found in database
                                    {
                                        // we need additionally the MAC address
                                        if (RX.IsValidMAC(LastParam)) // previous param maybe the MAC address
                                        {
                                            // An unknown IP is woken only when the previous
                                            // resolved word is a valid MAC, as in "W <mac> <ip>":
                                            // the MAC word is woken first and becomes LastParam,
                                            // then the IP word reuses it.
                                            h=new WOLHost(); // wake up with raw IP
                                            h.Name=l[z];
                                            h.IPAddresses.Add(l[z]);
                                            h.MAC=LastParam;
                                        }
                                        else
                                        {
                                            lStatus.Text+="\r\n"+Language.GetString("MACUnknown")+" \""+l[z]+"\"!";
                                            Application.DoEvents();
                                            DEV.Debug("MAC unknown for \""+l[z]+"\"!",DEV.DebugLevel.Dev);
                                            HandlerMessage+=Language.GetString("MACUnknown")+" \""+l[z]+"\"!\n";
                                            // An unresolvable IP skips only this word; the
                                            // remaining arguments are still parsed.
                                            continue;
                                        }
                                    }
                                }
                            }

                            if (h==null)
                            {
                                lStatus.Text+="\r\n"+Language.GetString("UnknownHost")+" \""+l[z]+"\"!";
                                Application.DoEvents();
                                DEV.Debug("Unknown host \""+l[z]+"\"",DEV.DebugLevel.Dev);
                                HandlerMessage+=Language.GetString("UnknownHost")+" \""+l[z]+"\"\n";
                                // Unknown words are reported but do not stop the remaining
                                // arguments.
                                continue;
                            }
                            else // got a host
                            {
                                // Recorded before waking, so even after a failed wake a following
                                // IP can borrow this word as its MAC.
                                LastParam=l[z];

                                try
                                {
                                    // Wake failures are caught per host so one bad host does not
                                    // abort the other arguments; the reply records either success
                                    // or the exception message.
                                    WOL.WakeUp(h);
                                    
                                    string s=Language.GetString("Host")+" \""+h.Name+"\" (";
                                    
                                    if (h.IPAddress!="")
                                        s+="IP "+h.IPAddress+", ";
                                    
                                    if (h.MAC!="")
                                        s+="MAC "+h.MAC;
                                   
                                    s+=") "+Language.GetString("GotMP")+".";
                                    
                                    lStatus.Text+="\r\n"+s;
                                    HandlerMessage+=s+"\n";
                                    Application.DoEvents();
                                }
                                catch (Exception ex)
                                {
                                    DEV.Debug(ex.ToString(),DEV.DebugLevel.Exceptions);

                                    string s=Language.GetString("Host")+" \""+h.Name+"\" (";
                                    
                                    if (h.IPAddress!="")
                                        s+="IP "+h.IPAddress+", ";
                                    
                                    if (h.MAC!="")
                                        s+="MAC "+h.MAC;

                                    s=s+") "+Language.GetString("NotWaked")+": "+ex.Message;
                                    
                                    lStatus.Text+="\r\n"+s;
                                    HandlerMessage+=s+"\n";
                                    Application.DoEvents();
                                }
                            } // host found
                        }

                        // c is already lower-case, so this matches the F command.
                        if (c.ToLower()=="f") // folder
                        {
                            // Folders are matched by the name as typed, without any case change.
                            WOLFolder f=WOLApp.WORKSPACE.RootFolder.GetFolder(l[z],WOLFolder.FolderIDTypes.Name);
                            
                            if (f==null)
                            {
                                lStatus.Text+="\r\n"+Language.GetString("UnknownFolder")+" \""+l[z]+"\"!";
                                Application.DoEvents();
                                DEV.Debug("Unknown folder \""+l[z]+"\"",DEV.DebugLevel.Dev);
                                HandlerMessage+=Language.GetString("UnknownFolder")+" \""+l[z]+"\"\n";
                                continue;
                            }
                            else // got a folder
                            {
                                // Each host in the folder is tried; failures are reported one by
                                // one and the loop continues.
                                foreach (WOLHost h in f.Hosts) // wake up all hosts
                                {
                                    try
                                    {
                                        WOL.WakeUp(h);
                                    }
                                    catch (Exception ex)
                                    {
                                        DEV.Debug(ex.ToString(),DEV.DebugLevel.Exceptions);
                                        string err=Language.GetString("Host")+" \""+h.Name+"\" "+Language.GetString("NotWaked")+": "+ex.Message;
                                        lStatus.Text+="\r\n"+err;
                                        HandlerMessage+=err+"\n";
                                    }
                                }

                                // The folder is reported as done even if some of its hosts failed.
                                string s=Language.GetString("Folder")+" \""+f.Name+"\" "+
                                    Language.GetString("GotMP")+".";
                                
                                lStatus.Text+="\r\n"+s;

                                HandlerMessage+=s+"\n";

                                Application.DoEvents();
                            } // folder found
                        }
                    }
                } 

                // mark message as read
                msg.Read=true;

                // A reply is sent only when there is something to report and the sender asked for
                // a delivery report, the SMSRespond setting is "1", or R was given.
                if (HandlerMessage!="" && (msg.RequestDeliveryReport || WOLApp.INI["SMSRespond"]=="1" || ForceResponse)) // send response
                {
                    HandlerMessage=HandlerMessage.Trim();
                    
                    try
                    {
                        lStatus.Text+="\r\n"+Language.GetString("SendingResponse")+"...";
                        Application.DoEvents();
                        // The reply goes to the sender's address, prefixed with "WOLT: ".
                        SmsMessage smsForward = new SmsMessage(msg.From.Address,"WOLT: "+HandlerMessage);
                        smsForward.Send();
                    }
                    catch (Exception ex)
                    {
                        // A failed send is only logged; the handler still completes.
                        DEV.Debug(ex.ToString(),DEV.DebugLevel.Exceptions);
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Any other failure during parsing is logged and falls through to the finally
                // block, so the window can still be closed.
                DEV.Debug(ex.ToString(),DEV.DebugLevel.Exceptions);
            }
            finally
            {
                lStatus.Text+="\r\n"+Language.GetString("Done")+"!";
                Application.DoEvents();

                // From here on SMS_Closing permits closing.
                CloseWin=true;
                
                // The Cancel result is how this form reports that exit was requested.
                if (ExitWolt)
                    DialogResult=DialogResult.Cancel;
                
                bClose.Enabled=true;
                
                Cursor.Current=Cursors.Default;
            }
        }

        private void SMS_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancels every close attempt, including one from the close link, until the handler
            // has finished.
            e.Cancel=!CloseWin;
        }

        private void bClose_Click(object sender,EventArgs ea)
        {
            this.Close();
        }
    }
}
