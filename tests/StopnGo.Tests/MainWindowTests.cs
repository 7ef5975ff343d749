/*
 * xUnit tests that drive the main window through App. Each test builds an App, which shows Form1
 * and waits for its first fill. It then clicks menu items, toolbar buttons or column headers by
 * field name and queues answers for the dialogs those clicks open. Finally it checks the form's
 * fields, the message texts App records, the files written or the clipboard. Disposing the App at
 * the end of each using block closes the form and ends the processes the test started.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace StopnGo.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void AboutAndRegisterShowTheUnregisteredCopy()
        {
            using (App app = new App())
            {
                List<string> shown = new List<string>();
                foreach (string item in new[] { "ddpAbout", "ddbPurchase", "lblUnregistered" })
                {
                    // Each click opens the About dialog. Its queued answer records the description
                    // and whether Purchase is enabled, then presses OK, so App's timer never falls
                    // back to pressing the first button.
                    app.Answers.Enqueue(f =>
                    {
                        frmAbout about = (frmAbout)f;
                        shown.Add(about.textBoxDescription.Text + "|" + about.btnPurchase.Enabled);
                        App.Press("OK")(f);
                    });
                    app.Click(item);
                }

                // All three entries must show the same dialog: the registration text with an empty
                // name, and Purchase enabled.
                Assert.Equal(Enumerable.Repeat("Registered to: \r\n\r\nThis copy is not registered yet|True", 3), shown);
            }
        }

        [Fact]
        public void LicenceThatDoesNotVerifyKeepsTheCopyUnregistered()
        {
            try
            {
                // A licence with a name and a 40-byte License block of the bytes 1 through 40,
                // which must not verify.
                File.WriteAllText("stop-n-go.license", "Name: Tester\r\nLicense:\r\n" + Convert.ToBase64String(Enumerable.Range(1, 40).Select(i => (byte)i).ToArray()));
                using (App app = new App())
                {
                    Assert.Equal("UNREGISTERED COPY - click here to register", app.Get<ToolStripItem>("lblUnregistered").Text);
                    Assert.True(app.Get<ToolStripItem>("ddbPurchase").Enabled);
                    // A licence that fails to verify keeps the copy unregistered without showing
                    // any message.
                    Assert.Empty(app.Messages);
                }

                // A licence holding only the name line is expected to show exactly one message,
                // and the copy still stays unregistered.
                File.WriteAllText("stop-n-go.license", "Name: Tester\r\n");
                using (App app = new App())
                {
                    Assert.Single(app.Messages);
                    Assert.Equal("UNREGISTERED COPY - click here to register", app.Get<ToolStripItem>("lblUnregistered").Text);
                }
            }
            finally
            {
                // The licence sits in the working directory, so it is removed even on failure;
                // later tests would otherwise not start unregistered.
                File.Delete("stop-n-go.license");
            }
        }

        [Fact]
        public void SnapshotWritesEveryListedProcessQuotingDescriptionAndCommandLine()
        {
            using (App app = new App())
            {
                Process running = App.Start("sng-snap");
                Process suspended = App.Start("sng-snapstop");
                app.Refresh();
                app.Select(suspended);
                // One listed process runs and one is suspended, so both record forms appear in the
                // snapshot.
                app.Click("ddbSuspend");

                foreach (string item in new[] { "tbSnapshot", "tsmSnapshot" })
                {
                    string file = Path.Combine(App.Dir, item + ".csv");
                    app.Answers.Enqueue(f =>
                    {
                        // The Save dialog's file name box is found as the control of exact type
                        // ComboBox whose text already ends in ".csv". The test's path is typed
                        // there before Save is pressed.
                        App.Controls(f).First(c => c.GetType() == typeof(ComboBox) && c.Text.EndsWith(".csv")).Text = file;
                        App.Press("Save")(f);
                    });
                    app.Click(item);
                    // The saved notice is the sign that the file is complete; the list is cleared
                    // so the next round waits for a fresh notice.
                    App.PumpUntil(() => app.Messages.Contains("Snapshot saved."));
                    app.Messages.Clear();

                    // Records end with "\r\n"; a command line may hold a line feed of its own.
                    string[] lines = File.ReadAllText(file).Split(new[] { "\r\n" }, StringSplitOptions.None);
                    File.Delete(file);
                    Assert.Equal("Process ID; Process name; Process description; Process command line", lines[0]);
                    // One header, one record per row, and one empty piece after the final "\r\n":
                    // 40 rows split into 42 pieces.
                    Assert.Equal(app.List.Items.Count + 2, lines.Length);
                    // Description and command line are quoted, so the ';' inside App.Dir does not
                    // split the command line into a new field; a sleep copy has an empty
                    // description.
                    Assert.Contains(running.Id + "; sng-snap; \"\"; \"" + Path.Combine(App.Dir, "sng-snap") + " 600\"", lines);
                    // A suspended process's record starts with "[SUSPENDED] " ahead of its ID.
                    Assert.Contains("[SUSPENDED] " + suspended.Id + "; sng-snapstop; \"\"; \"" + Path.Combine(App.Dir, "sng-snapstop") + " 600\"", lines);
                }
            }
        }

        [Fact]
        public void ColumnClickSortsByThatColumnAndMarksOnlyItsHeader()
        {
            using (App app = new App())
            {
                app.ClickColumn(0);
                // The direction of the first click is not assumed; it is read from the arrow in
                // the ID header.
                bool ascending = app.List.Columns[0].Text == "ID   ↑";
                int[] ids = app.List.Items.Cast<ListViewItem>().Select(x => int.Parse(x.Text)).ToArray();
                Assert.Equal(ascending ? ids.OrderBy(x => x) : ids.OrderByDescending(x => x), ids);

                app.ClickColumn(1);
                // Clicking another column flips the direction, so ascending ID turns into a
                // descending Process column. The arrow also leaves the ID header.
                Assert.Equal(new[] { "ID", ascending ? "Process   ↓" : "Process   ↑", "Description", "Command Line" }, app.List.Columns.Cast<ColumnHeader>().Select(c => c.Text));
                string[] names = app.List.Items.Cast<ListViewItem>().Select(x => x.SubItems[1].Text).ToArray();
                // CurrentCulture matches the culture-aware String.Compare used by
                // ListViewItemComparer for text columns.
                Assert.Equal(ascending ? names.OrderByDescending(x => x, StringComparer.CurrentCulture) : names.OrderBy(x => x, StringComparer.CurrentCulture), names);
            }
        }

        [Fact]
        public void TypeAheadSelectsTheFirstMatchingRow()
        {
            using (App app = new App())
            {
                Process p = App.Start("sngtypejv");
                app.Refresh();
                // Each character goes through the list's OnKeyPress, as if typed into it.
                Action<string> type = keys =>
                {
                    foreach (char key in keys)
                        typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(app.List, new object[] { new KeyPressEventArgs(key) });
                };

                // "typejv" is inside p's name but not at its start, and the search still selects
                // p's row.
                type("typejv");
                Assert.Same(app.Row(p), app.List.SelectedItems[0]);

                // Escape empties the accumulated search text.
                type("\u001b");
                Assert.Equal("", app.Get<string>("searchString"));

                // Starting from the first row, "qqq" matches nothing; the keys after it must still
                // find p's row.
                app.List.Items[0].Selected = true;
                type("qqqsngtypejv");
                Assert.Same(app.Row(p), app.List.SelectedItems[0]);
            }
        }

        [Fact]
        public void SelectedCommandLineIsShownAndCopied()
        {
            using (App app = new App())
            {
                Process p = App.Start("sng-copy");
                app.Refresh();
                app.Select(p);

                string commandLine = Path.Combine(App.Dir, "sng-copy") + " 600";
                // The info box shows the selected process's command line, the executable's path
                // plus " 600", and the copy button appears.
                Assert.Equal(commandLine, app.Get<TextBox>("txtInfo").Text);
                Assert.True(app.Get<Button>("btnCopy").Visible);

                app.Get<Button>("btnCopy").PerformClick();
                Assert.Equal(commandLine, Clipboard.GetText());
            }
        }
    }
}
