/*
 * xUnit tests of the actions on listed processes. These cover suspend, resume and kill of the
 * selected process or of all processes with its name, resume-all, the trial-period resume of an
 * unregistered copy and the file properties command. Each test starts its own sleep copies with
 * App.Start, refreshes, selects a row and clicks an item by field name. It then checks the real
 * process state in /proc, the row's colour and font, and the "Suspended: n" label. Dialogs are
 * answered through App.Answers, and Stdout captures what the properties command writes to standard
 * output.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace StopnGo.Tests
{
    public class SuspendResumeTests
    {
        /// <summary>
        /// A suspended process is stopped in the kernel, with state 'T' in /proc/&lt;id&gt;/stat,
        /// and its row is red and bold.
        /// </summary>
        static void AssertSuspended(App app, Process p)
        {
            Assert.Equal('T', App.State(p));
            Assert.Equal(Color.Red, app.Row(p).BackColor);
            Assert.True(app.Row(p).Font.Bold);
        }

        static void AssertRunning(App app, Process p)
        {
            // A running sleep copy is usually sleeping ('S'); only 'T' is ruled out. The row is
            // back to the window colour and a regular font.
            Assert.NotEqual('T', App.State(p));
            Assert.Equal(SystemColors.Window, app.Row(p).BackColor);
            Assert.False(app.Row(p).Font.Bold);
        }

        [Fact]
        public void SuspendSelectedFromMenuAndContextMenu()
        {
            using (App app = new App())
            {
                Process menu = App.Start("sng-menu");
                Process context = App.Start("sng-context");
                app.Refresh();

                app.Select(menu);
                app.Click("ddbSuspend");
                AssertSuspended(app, menu);
                Assert.Equal("Suspended: 1", app.Get<ToolStripItem>("lblSuspended").Text);
                // Suspending the same process again must not count it twice.
                app.Click("ddbSuspend");
                Assert.Equal("Suspended: 1", app.Get<ToolStripItem>("lblSuspended").Text);

                app.Select(context);
                // The context-menu item does the same as the toolbar entry.
                app.Click("tsmSuspend");
                AssertSuspended(app, context);
                Assert.Equal("Suspended: 2", app.Get<ToolStripItem>("lblSuspended").Text);
            }
        }

        [Fact]
        public void SuspendAllByNameStopsEveryProcessOfThatName()
        {
            using (App app = new App())
            {
                Process first = App.Start("sng-pair");
                Process second = App.Start("sng-pair");
                Process other = App.Start("sng-other");
                app.Refresh();

                app.Select(first);
                app.Click("ddbSuspend");
                // The selected process is already suspended, so suspending by name adds only its
                // twin: the count is 2, not 3.
                app.Click("ddbSuspendByName");

                AssertSuspended(app, first);
                AssertSuspended(app, second);
                Assert.NotEqual('T', App.State(other));
                // The other name is left running.
                Assert.Equal("Suspended: 2", app.Get<ToolStripItem>("lblSuspended").Text);
            }
        }

        [Fact]
        public void ResumeSelectedAndResumeAllByName()
        {
            using (App app = new App())
            {
                Process one = App.Start("sng-trio");
                Process two = App.Start("sng-trio");
                Process three = App.Start("sng-trio");
                app.Refresh();
                app.Select(one);
                // All three sng-trio processes are suspended.
                app.Click("ddbSuspendByName");

                // Resuming only the selected one leaves 2 suspended.
                app.Click("ddbResume");
                AssertRunning(app, one);
                Assert.Equal("Suspended: 2", app.Get<ToolStripItem>("lblSuspended").Text);

                app.Select(two);
                // Resume by name resumes the remaining two, bringing the count to 0.
                app.Click("ddbResumeByName");
                AssertRunning(app, two);
                AssertRunning(app, three);
                Assert.Equal("Suspended: 0", app.Get<ToolStripItem>("lblSuspended").Text);
            }
        }

        [Fact]
        public void ResumeAllSuspendedAfterYesFromMenuContextMenuAndClosing()
        {
            using (App app = new App())
            {
                Process p = App.Start("sng-all");
                app.Refresh();
                app.Select(p);
                // Resume-all comes from the toolbar, the context menu and closing the window.
                // CloseKeepingForm cancels the close, so the form survives for the next round.
                foreach (Action resumeAll in new Action[] { () => app.Click("ddbResumeAll"), () => app.Click("tsmResumeAll"), () => app.CloseKeepingForm() })
                {
                    // Each round suspends again, since the previous round resumed everything.
                    app.Click("ddbSuspend");
                    AssertSuspended(app, p);

                    // Each way asks "Resume all suspended processes?", and Yes resumes.
                    app.Answers.Enqueue(App.Press("Yes"));
                    resumeAll();

                    AssertRunning(app, p);
                    Assert.Equal("Suspended: 0", app.Get<ToolStripItem>("lblSuspended").Text);
                }
                // One question for each of the three ways.
                Assert.Equal(3, app.Messages.FindAll(m => m == "Resume all suspended processes?").Count);
            }
        }

        [Fact]
        public void ClosingWithNoLeavesProcessesSuspended()
        {
            using (App app = new App())
            {
                Process p = App.Start("sng-stays");
                app.Refresh();
                app.Select(p);
                app.Click("ddbSuspend");

                // No on the closing question resumes nothing.
                app.Answers.Enqueue(App.Press("No"));
                app.CloseKeepingForm();

                Assert.Equal("Resume all suspended processes?", app.Messages[0]);
                // The process is still stopped.
                Assert.Equal('T', App.State(p));
            }
        }

        [Fact]
        public void SuspendedProcessStaysMarkedAndResumableAfterRefresh()
        {
            using (App app = new App())
            {
                Process p = App.Start("sng-refresh");
                app.Refresh();
                app.Select(p);
                app.Click("ddbSuspend");

                // The refresh rebuilds the rows, but the suspended state must carry over to the
                // new row.
                app.Refresh();
                app.Select(p);
                Assert.Equal(Color.Red, app.Row(p).BackColor);
                // Resume stays enabled for the selected, still suspended process, and it resumes
                // it.
                Assert.True(app.Get<ToolStripItem>("ddbResume").Enabled);

                app.Click("ddbResume");
                Assert.NotEqual('T', App.State(p));
                Assert.Equal("Suspended: 0", app.Get<ToolStripItem>("lblSuspended").Text);
            }
        }

        [Fact]
        public void AllByNameEntriesFollowTheSelection()
        {
            using (App app = new App())
            {
                Process twin = App.Start("sng-twin");
                App.Start("sng-twin");
                Process solo = App.Start("sng-solo");
                app.Refresh();
                app.Select(twin);
                app.Click("ddbSuspendByName");
                // After suspend by name, all three by-name entries name the selected process and
                // count both twins.
                Assert.Equal("Suspend all <sng-twin> - 2 processes", app.Get<ToolStripItem>("ddbSuspendByName").Text);
                Assert.Equal("Kill all <sng-twin> - 2 processes", app.Get<ToolStripItem>("ddbKillByName").Text);
                Assert.Equal("Resume all <sng-twin> - 2 processes", app.Get<ToolStripItem>("ddbResumeByName").Text);

                // Once the selected twin runs again, Resume all by name is disabled and loses the
                // name, though the other twin is still suspended.
                app.Click("ddbResume");
                Assert.False(app.Get<ToolStripItem>("ddbResumeByName").Enabled);
                Assert.Equal("Resume all <>", app.Get<ToolStripItem>("ddbResumeByName").Text);

                // A name with a single process gets no by-name entries.
                app.Select(solo);

                foreach (string item in new[] { "ddbSuspendByName", "ddbKillByName", "ddbResumeByName" })
                    Assert.False(app.Get<ToolStripItem>(item).Enabled);
                Assert.Equal("Suspend all <>", app.Get<ToolStripItem>("ddbSuspendByName").Text);
                Assert.Equal("Kill all <>", app.Get<ToolStripItem>("ddbKillByName").Text);
                Assert.Equal("Resume all <>", app.Get<ToolStripItem>("ddbResumeByName").Text);
            }
        }

        [Fact]
        public void UnregisteredCopyResumesAfterTheTrialPeriod()
        {
            using (App app = new App())
            {
                Process p = App.Start("sng-trial");
                app.Refresh();
                app.Select(p);
                app.Click("ddbSuspend");
                AssertSuspended(app, p);

                // clsHelper reports after 10000 ms, so waiting 20 s leaves margin; the first
                // message is the resumed notice.
                App.PumpUntil(() => app.Messages.Count > 0, 20000);

                Assert.Equal("Process sng-trial resumed.", app.Messages[0]);
                AssertRunning(app, p);
                Assert.Equal("Suspended: 0", app.Get<ToolStripItem>("lblSuspended").Text);
            }
        }

        [Fact]
        public void KillSelectedAndKillAllByName()
        {
            using (App app = new App())
            {
                Process single = App.Start("sng-single");
                Process first = App.Start("sng-double");
                Process second = App.Start("sng-double");
                app.Refresh();

                app.Select(single);
                app.Click("ddbKill");
                // WaitForExit(5000) returns true only if the process ended within 5 s.
                Assert.True(single.WaitForExit(5000));

                app.Select(first);
                app.Click("ddbKillByName");
                Assert.True(first.WaitForExit(5000));
                Assert.True(second.WaitForExit(5000));
            }
        }

        [Fact]
        public void SuspendingOrKillingAnEndedProcessOffersRefresh()
        {
            using (App app = new App())
            {
                Process suspended = App.Start("sng-ended");
                Process killed = App.Start("sng-ended");
                app.Refresh();
                // Both processes end after the fill, so their rows are stale.
                suspended.Kill();
                killed.Kill();
                suspended.WaitForExit();
                killed.WaitForExit();

                app.Select(suspended);
                // Suspending an ended process offers a refresh; No turns it down.
                app.Answers.Enqueue(App.Press("No"));
                app.Click("ddbSuspend");
                // Without the refresh the killed process's stale row remains.
                Assert.NotNull(app.Row(killed));

                app.Select(killed);
                // Killing the other ended process gives the same offer; Yes refreshes the list,
                // and the wait below lets the refresh finish.
                app.Answers.Enqueue(App.Press("Yes"));
                app.Click("ddbKill");
                App.PumpUntil(() => app.Get<bool>("_initcompleted"));

                // One "no longer running" message for each attempt.
                Assert.Equal(2, app.Messages.FindAll(m => m.StartsWith("The sng-ended process  is no longer running.")).Count);
                Assert.Null(app.Row(killed));
                // The failed suspend is not counted.
                Assert.Equal("Suspended: 0", app.Get<ToolStripItem>("lblSuspended").Text);
            }
        }

        /// <summary>
        /// libc's dup and dup2 redirect descriptor 1 itself, so native writes to standard output
        /// are caught as well.
        /// </summary>
        [DllImport("libc")]
        static extern int dup(int fd);

        [DllImport("libc")]
        static extern int dup2(int fd, int fd2);

        /// <summary>What the native stand-in prints on standard output while the action runs.</summary>
        static string Stdout(Action action)
        {
            string file = Path.GetTempFileName();
            // A copy of the current standard output, kept so it can be restored.
            int saved = dup(1);
            using (FileStream output = File.OpenWrite(file))
            {
                // From here descriptor 1 writes into the temp file.
                dup2((int)output.SafeFileHandle.DangerousGetHandle(), 1);
                try
                {
                    action();
                }
                finally
                {
                    // Restored even if the action throws, before the stream is closed.
                    dup2(saved, 1);
                }
            }
            // Read only after the stream is closed and the descriptor restored.
            string text = File.ReadAllText(file);
            File.Delete(file);
            return text;
        }

        [Fact]
        public void FilePropertiesOfTheSelectedExecutableOrItsError()
        {
            using (App app = new App())
            {
                Process p = App.Start("sng-props");
                Process deleted = App.Start("sng-deleted");
                app.Refresh();
                // The process keeps running, but its executable no longer exists on disk.
                File.Delete(Path.Combine(App.Dir, "sng-deleted"));
                app.Select(p);

                string shown = Stdout(() => app.Click("ddbProperties")) + Stdout(() => app.Click("tsmProperties"));
                // The toolbar and context-menu entries must each print "File: <path>" once. Two
                // occurrences split the text into 3 pieces, hence the minus one.
                Assert.Equal(2, shown.Split(new[] { "File: " + Path.Combine(App.Dir, "sng-props") + "\n" }, StringSplitOptions.None).Length - 1);

                app.Select(deleted);
                // For the deleted executable nothing is printed, and one message box is shown
                // instead.
                Assert.Equal("", Stdout(() => app.Click("ddbProperties")));
                Assert.Single(app.Messages);
            }
        }
    }
}
