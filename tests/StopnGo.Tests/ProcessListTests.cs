/*
 * xUnit tests of how the process list is filled from the running system. They cover a process
 * started before or after the first fill, the command line each row shows, and which row stays
 * selected across a refresh. Processes come from App.Start as sleep copies under test names, so
 * rows are found by ID.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace StopnGo.Tests
{
    public class ProcessListTests
    {
        [Fact]
        public void StartListsRunningProcessWithItsCommandLine()
        {
            // Started before the App, so the first fill must list it.
            Process p = App.Start("sng-list");
            using (App app = new App())
            {
                ListViewItem row = app.Row(p);
                Assert.Equal("sng-list", row.SubItems["chProcess"].Text);
                Assert.Equal(Path.Combine(App.Dir, "sng-list") + " 600", row.SubItems["chCommandLine"].Text);
            }
        }

        [Fact]
        public void RefreshListsProcessStartedAfterTheFirstFill()
        {
            using (App app = new App())
            {
                Process p = App.Start("sng-late");
                // The list is not live: a process started after the fill has no row until a
                // refresh.
                Assert.Null(app.Row(p));

                // processes that end while the list is read are left out; each refresh meets one by chance
                Process churn = Process.Start("/bin/sh", "-c \"while true; do sleep 0.01; done\"");
                try
                {
                    for (int i = 0; i < 3; i++)
                        app.Refresh();
                }
                finally
                {
                    churn.Kill();
                }

                // Despite the processes that end while a refresh reads the list, the late process
                // must appear.
                Assert.NotNull(app.Row(p));
            }
        }

        [Fact]
        public void CommandLineLandsOnTheRowOfItsExactId()
        {
            using (App app = new App())
            {
                // sorted by ID descending, 123 is listed before 12
                do
                    app.ClickColumn(0);
                while (!app.List.Columns[0].Text.EndsWith("↓"));
                // The refresh rebuilds the rows under the descending sort just chosen.
                app.Refresh();

                foreach (ListViewItem row in app.List.Items)
                {
                    string cmdline;
                    try
                    {
                        // Expected text: NUL separators become spaces, the trailing NUL goes, and
                        // double quotes are dropped. A process that ended since the fill gives an
                        // IOException and is skipped.
                        cmdline = File.ReadAllText("/proc/" + row.Text + "/cmdline").TrimEnd('\0').Replace('\0', ' ').Replace("\"", "");
                    }
                    catch (IOException)
                    {
                        continue;
                    }
                    // A row's command line must come from its own ID, not from an ID that starts
                    // with the same digits.
                    Assert.Equal(cmdline, row.SubItems["chCommandLine"].Text);
                }
            }
        }

        [Fact]
        public void RefreshKeepsTheSelectedProcessOrElseTheFirstRow()
        {
            using (App app = new App())
            {
                Process gone = App.Start("sng-gone");
                Process kept = App.Start("sng-kept");
                app.Refresh();

                // The selection must survive the loss of another row.
                app.Select(kept);
                gone.Kill();
                gone.WaitForExit();
                app.Refresh();
                // The kept process is still selected after the refresh, found by its ID.
                Assert.Equal(kept.Id.ToString(), app.List.SelectedItems[0].Text);

                kept.Kill();
                kept.WaitForExit();
                app.Refresh();
                // Once the selected process is gone, the refresh selects the first row.
                Assert.Same(app.List.Items[0], app.List.SelectedItems[0]);
            }
        }
    }
}
