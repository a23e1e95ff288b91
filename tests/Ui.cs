/*
 * Answers the modal dialogs that tests open. A 50 ms WinForms timer finds a visible modal form not
 * yet handled, records its type and title, and applies the next queued answer, or cancels the
 * dialog when none is left. Each answer is posted through BeginInvoke, so a dialog it opens is
 * caught by a later tick. Dispose rethrows the first failed answer and asserts that every answer
 * was used. The static helpers reach non-public fields and methods by reflection, so tests can
 * click, type and wait while the message loop runs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WOL.Tests
{
    /// <summary>
    /// Answers the program's modal dialogs as a user would: each answer gets the next dialog that
    /// opens, in order, and closes it.
    /// </summary>
    public sealed class Ui : IDisposable
    {
        private readonly Queue<Action<Form>> answers = new Queue<Action<Form>>();
        /// <summary>
        /// Forms that have already been given an answer, so that a dialog still on screen is not
        /// answered twice.
        /// </summary>
        private readonly HashSet<Form> answered = new HashSet<Form>();
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        public readonly List<string> Seen = new List<string>();
        private readonly List<Exception> Failures = new List<Exception>();

        public Ui(params Action<Form>[] answers)
        {
            foreach (Action<Form> a in answers) this.answers.Enqueue(a);
            timer.Interval = 50;
            timer.Tick += Tick;
            timer.Enabled = true;
        }

        private void Tick(object sender, EventArgs e)
        {
            // Dropping hidden forms keeps the set small and lets a form that is shown again be
            // answered again.
            answered.RemoveWhere(f => !f.Visible);
            Form top = null;
            foreach (Form f in Application.OpenForms)
                if (f.Visible && f.Modal && !answered.Contains(f)) top = f;
            if (top == null) return;
            answered.Add(top);
            Seen.Add(top.GetType().Name + ": " + top.Text);
            // Setting DialogResult on a modal form closes it. An extra dialog is cancelled and
            // only shows up in Seen, not as a failure.
            if (answers.Count == 0) { top.DialogResult = DialogResult.Cancel; return; }
            // Run from the message loop, not inside this tick, so that the timer answers the
            // dialogs that the answer opens in turn.
            Action<Form> answer = answers.Dequeue();
            top.BeginInvoke((MethodInvoker)delegate
            {
                // Closing the dialog on failure lets its ShowDialog return, so the test goes on
                // and Dispose can report the exception.
                try { answer(top); }
                catch (Exception ex) { Failures.Add(ex); top.Close(); }
            });
        }

        /// <summary>
        /// Runs the message loop until the condition holds or the time is up.
        /// </summary>
        public static bool Pump(Func<bool> until, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            // Example: with seconds 3 the loop pumps about every 20 ms for up to three seconds.
            // until is checked once more at the end, so the result is the state at exit.
            while (!until() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return until();
        }

        public void Dispose()
        {
            timer.Dispose();
            // A failed answer is reported before the count of unused answers, because it is
            // usually the cause.
            if (Failures.Count > 0) throw new Exception("an answer failed", Failures[0]);
            Assert.True(answers.Count == 0, "dialogs not shown: " + answers.Count + "; seen: " + string.Join(" | ", Seen));
        }

        public static Action<Form> Press(DialogResult result)
        {
            return f => f.DialogResult = result;
        }

        public static object Field(object o, string name)
        {
            // A name with no matching field makes GetField return null, so GetValue throws
            // NullReferenceException.
            return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        public static T Field<T>(object o, string name)
        {
            return (T)Field(o, name);
        }

        public static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
        }

        /// <summary>
        /// Clicks a menu item or a link of a form.
        /// </summary>
        public static void Click(object form, string item)
        {
            object c = Field(form, item);
            if (c is MenuItem)
            {
                Assert.True(((MenuItem)c).Enabled, item + " is disabled");
                ((MenuItem)c).PerformClick();
            }
            else
            {
                Assert.True(((Control)c).Enabled, item + " is disabled");
                // OnClick is protected on Control, so it is reached by reflection. It raises the
                // control's Click handlers as a real click would.
                Call(c, "OnClick", EventArgs.Empty);
            }
        }

        public static void Type(object form, string box, string text)
        {
            ((Control)Field(form, box)).Text = text;
        }
    }
}
