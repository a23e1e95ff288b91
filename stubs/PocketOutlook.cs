// Stand-in for the phone's SMS store and its interceptors (Microsoft.WindowsMobile.PocketOutlook).
// The store is the folder sms/ beside the program: a text file put into sms/inbox/ is an SMS that
// arrives (first line the sender's number, the rest the body); a sent SMS is written into
// sms/outbox/ the same way; a message that was handed on moves to sms/read/, or is deleted when an
// interceptor made with NotifyAndDelete got it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook.MessageInterception;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public abstract class Message
    {
    }

    public class Recipient
    {
        private string _Address;

        public Recipient(string address)
        {
            _Address = address;
        }

        public string Address { get { return _Address; } }

        public override string ToString()
        {
            return _Address;
        }
    }

    public class SmsMessage : Message
    {
        private Recipient _From;
        private string _To;
        private string _Body;

        public SmsMessage(string to, string body)
        {
            _To = to;
            _Body = body;
        }

        internal SmsMessage(Recipient from, string body)
        {
            _From = from;
            _Body = body;
        }

        public Recipient From { get { return _From; } }
        public string Body { get { return _Body; } }
        public bool Read { get; set; }
        /// <summary>
        /// Stored but never read: Send writes no request for a report, whereas the phone asks the
        /// network for a delivery report.
        /// </summary>
        public bool RequestDeliveryReport { get; set; }

        public void Send()
        {
            Directory.CreateDirectory(SmsStore.Outbox);
            // No message leaves the machine here, unlike the phone, which hands it to the SMS
            // transport. The file name is the local time to the millisecond plus a GUID, so two
            // sends in the same millisecond still get distinct files.
            File.WriteAllText(Path.Combine(SmsStore.Outbox, DateTime.Now.ToString("yyyyMMddHHmmssfff") + "-" + Guid.NewGuid().ToString("N") + ".txt"),
                _To + "\n" + _Body, new UTF8Encoding(false));
        }
    }

    /// <summary>
    /// Looks into the inbox about once a second, on the UI thread as on the phone, while an
    /// interceptor lives, and hands each new message once to every interceptor that wants it.
    /// </summary>
    internal static class SmsStore
    {
        private static readonly List<MessageInterceptor> Interceptors = new List<MessageInterceptor>();
        private static readonly Dictionary<string, MessageCondition> Launchers = new Dictionary<string, MessageCondition>();
        private static Timer Poll = null;

        internal static string Folder { get { return Path.Combine(Path.GetDirectoryName(typeof(SmsStore).Assembly.Location), "sms"); } }
        internal static string Inbox { get { return Path.Combine(Folder, "inbox"); } }
        internal static string Outbox { get { return Path.Combine(Folder, "outbox"); } }

        internal static void Add(MessageInterceptor mi)
        {
            Interceptors.Add(mi);
            if (Poll == null)
            {
                Poll = new Timer();
                Poll.Interval = 1000;
                Poll.Tick += new EventHandler(Poll_Tick);
            }
            Poll.Enabled = true;
        }

        internal static void Remove(MessageInterceptor mi)
        {
            Interceptors.Remove(mi);
            if (Interceptors.Count == 0 && Poll != null)
            {
                Poll.Dispose();
                Poll = null;
            }
        }

        internal static void SetLauncher(string id, MessageCondition condition)
        {
            if (condition == null) Launchers.Remove(id);
            else Launchers[id] = condition;
        }

        /// <summary>
        /// One made with an application id gets what meets the condition of the launcher enabled
        /// under that id; one without a condition gets every message.
        /// </summary>
        private static bool Wants(MessageInterceptor mi, SmsMessage msg)
        {
            if (mi.ApplicationId != null)
            {
                MessageCondition launcher;
                return Launchers.TryGetValue(mi.ApplicationId, out launcher) && launcher.Matches(msg);
            }
            return mi.MessageCondition == null || mi.MessageCondition.Matches(msg);
        }

        private static void Poll_Tick(object sender, EventArgs e)
        {
            // No new tick while a handler (a modal window) still runs.
            Timer poll = Poll;
            poll.Enabled = false;
            try
            {
                if (!Directory.Exists(Inbox)) return;
                string[] files = Directory.GetFiles(Inbox);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string file in files)
                {
                    if (Interceptors.Count == 0) break;
                    string[] parts = File.ReadAllText(file, Encoding.UTF8).Replace("\r", "").Split(new char[] { '\n' }, 2);
                    SmsMessage msg = new SmsMessage(new Recipient(parts[0].Trim()), parts.Length > 1 ? parts[1].TrimEnd('\n') : "");

                    List<MessageInterceptor> receivers = new List<MessageInterceptor>();
                    bool delete = false;
                    foreach (MessageInterceptor mi in Interceptors)
                    {
                        if (!Wants(mi, msg)) continue;
                        receivers.Add(mi);
                        delete |= mi.InterceptionAction == InterceptionAction.NotifyAndDelete;
                    }
                    if (delete)
                    {
                        File.Delete(file);
                    }
                    else
                    {
                        string read = Path.Combine(Folder, "read");
                        Directory.CreateDirectory(read);
                        File.Move(file, Path.Combine(read, Path.GetFileName(file) + "." + Guid.NewGuid().ToString("N")));
                    }
                    foreach (MessageInterceptor mi in receivers)
                    {
                        // A handler may have disposed the others (the "x" command).
                        if (Interceptors.Contains(mi)) mi.OnMessageReceived(msg);
                    }
                }
            }
            finally
            {
                if (Poll == poll) poll.Enabled = true;
            }
        }
    }
}

namespace Microsoft.WindowsMobile.PocketOutlook.MessageInterception
{
    public enum InterceptionAction
    {
        Notify,
        NotifyAndDelete
    }

    public enum MessageProperty
    {
        Body
    }

    public enum MessagePropertyComparisonType
    {
        EndsWith,
        StartsWith
    }

    public class MessageCondition
    {
        public MessageProperty Property { get; set; }
        public MessagePropertyComparisonType ComparisonType { get; set; }
        public string ComparisonValue { get; set; }
        public bool CaseSensitive { get; set; }

        internal bool Matches(SmsMessage msg)
        {
            StringComparison cmp = CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            if (ComparisonValue == null) return false;
            if (ComparisonType == MessagePropertyComparisonType.StartsWith) return msg.Body.StartsWith(ComparisonValue, cmp);
            return msg.Body.EndsWith(ComparisonValue, cmp);
        }
    }

    public class MessageInterceptorEventArgs : EventArgs
    {
        private Message _Message;

        public MessageInterceptorEventArgs(Message message)
        {
            _Message = message;
        }

        public Message Message { get { return _Message; } }
    }

    public delegate void MessageInterceptorEventHandler(object sender, MessageInterceptorEventArgs e);

    public class MessageInterceptor : IDisposable
    {
        private InterceptionAction _Action = InterceptionAction.Notify;
        private string _ApplicationId = null;
        private string _LauncherId = null;

        public MessageInterceptor(InterceptionAction action)
        {
            _Action = action;
            SmsStore.Add(this);
        }

        /// <summary>
        /// Gets the messages of the launcher enabled under this id.
        /// </summary>
        public MessageInterceptor(string applicationId)
        {
            _ApplicationId = applicationId;
            SmsStore.Add(this);
        }

        public event MessageInterceptorEventHandler MessageReceived;

        public MessageCondition MessageCondition { get; set; }

        internal InterceptionAction InterceptionAction { get { return _Action; } }
        internal string ApplicationId { get { return _ApplicationId; } }

        public void EnableApplicationLauncher(string applicationId)
        {
            _LauncherId = applicationId;
            SmsStore.SetLauncher(applicationId, MessageCondition);
        }

        public void DisableApplicationLauncher()
        {
            if (_LauncherId != null) SmsStore.SetLauncher(_LauncherId, null);
            _LauncherId = null;
        }

        internal void OnMessageReceived(SmsMessage msg)
        {
            if (MessageReceived != null) MessageReceived(this, new MessageInterceptorEventArgs(msg));
        }

        public void Dispose()
        {
            SmsStore.Remove(this);
        }
    }
}
