using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace StopnGo.Tests
{
    /// <summary>
    /// Form1 as Program runs it: created, shown, loaded and filled on the test's thread. Dialogs
    /// are answered as a user would, from a timer: each by the next queued answer, else by its
    /// first button. Disposing waits out the trial helpers of this form's suspensions, closes it
    /// and ends the processes that the test started.
    /// </summary>
    sealed class App : IDisposable
    {
        static readonly int TrialPeriod = (int)typeof(clsHelper).GetField("TrialPeriod", BindingFlags.NonPublic | BindingFlags.Static).GetRawConstantValue();

        /// <summary>Where the tests' processes start from: its ';' lands in their command lines.</summary>
        public static readonly string Dir = Path.Combine(Path.GetTempPath(), "stopngo;tests");

        public readonly Form1 Form = new Form1();
        public readonly List<string> Messages = new List<string>();
        public readonly Queue<Action<Form>> Answers = new Queue<Action<Form>>();
        static readonly List<Process> started = new List<Process>();
        readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
        readonly HashSet<Form> answered = new HashSet<Form>();
        DateTime lastSuspend = DateTime.MinValue;

        public App()
        {
            timer.Tick += AnswerDialogs;
            timer.Start();
            Form.Show();
            PumpUntil(() => Get<bool>("_initcompleted"));
        }

        public ListView List { get { return Get<ListView>("lvProcesses"); } }

        public T Get<T>(string field)
        {
            return (T)typeof(Form1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        /// <summary>Clicks a menu item or toolbar button of Form1 by its name.</summary>
        public void Click(string item)
        {
            if (item.Contains("Suspend"))
                lastSuspend = DateTime.Now;
            Get<ToolStripItem>(item).PerformClick();
            Pump(200);
        }

        /// <summary>Clicks a column header of the process list.</summary>
        public void ClickColumn(int column)
        {
            typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(List, new object[] { new ColumnClickEventArgs(column) });
        }

        /// <summary>Starts a copy of sleep under its own name, so that "all by name" reaches only the test's processes.</summary>
        public static Process Start(string name)
        {
            string file = Path.Combine(Dir, name);
            Directory.CreateDirectory(Dir);
            if (!File.Exists(file))
                File.Copy("/bin/sleep", file);
            Process p = Process.Start(file, "600");
            started.Add(p);
            // Process.Start returns before the child runs the file
            while (File.ReadAllText("/proc/" + p.Id + "/comm").Trim() != name)
                Thread.Sleep(10);
            return p;
        }

        /// <summary>
        /// Closes the main window, and then cancels the close, so that the trial helpers of this
        /// form's suspensions still have a window to report to.
        /// </summary>
        public void CloseKeepingForm()
        {
            FormClosingEventHandler stay = (s, e) => e.Cancel = true;
            Form.FormClosing += stay;
            Form.Close();
            Pump(300);
            Form.FormClosing -= stay;
        }

        public void Refresh()
        {
            Click("ddpRefresh");
            PumpUntil(() => Get<bool>("_initcompleted"));
        }

        public ListViewItem Row(Process p)
        {
            return List.Items.Cast<ListViewItem>().FirstOrDefault(x => x.Text == p.Id.ToString());
        }

        public void Select(Process p)
        {
            ListViewItem row = Row(p);
            row.Selected = true;
            row.Focused = true;
            Pump(100);
        }

        public static char State(Process p)
        {
            return File.ReadAllText("/proc/" + p.Id + "/stat").Split(')')[1][1];
        }

        public static Action<Form> Press(string button)
        {
            return f => Controls(f).OfType<Button>().First(b => b.Text == button).PerformClick();
        }

        public static IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in Controls(c))
                    yield return child;
            }
        }

        public static void Pump(int ms)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            PumpUntil(() => DateTime.Now >= end);
        }

        public static void PumpUntil(Func<bool> done, int ms = 60000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!done())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException();
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        void AnswerDialogs(object sender, EventArgs e)
        {
            // only the newest dialog: one nested in another is answered first
            Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x != Form && x.Visible);
            if (f != null && !answered.Contains(f))
            {
                answered.Add(f);
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                    Messages.Add((string)text.GetValue(f));
                if (Answers.Count > 0)
                    Answers.Dequeue()(f);
                else
                    Controls(f).OfType<Button>().First().PerformClick();
            }
        }

        public void Dispose()
        {
            PumpUntil(() => DateTime.Now > lastSuspend.AddMilliseconds(TrialPeriod + 1000), TrialPeriod + 5000);
            Form.Close();
            timer.Dispose();
            foreach (Process p in started)
            {
                if (!p.HasExited)
                {
                    p.Kill();
                    p.WaitForExit();
                }
                File.Delete(p.StartInfo.FileName);
            }
            started.Clear();
        }
    }
}
