/*
 * Lists the running processes in a details view and lets the user suspend, resume or kill them,
 * one at a time or all of one name, and also save a CSV snapshot, search the web or open file
 * properties. FillProcessesList builds the rows, tags each with its Process object and adds
 * command lines from a WMI query; the handlers below read that tag from the selected row. The
 * _suspended list records what this instance has suspended, and suspend, resume, the status-strip
 * colors and the menu states all read or change it, matching entries by process ID. At load a
 * license file is checked against an embedded DSA key; without a verified license, each suspend
 * also starts a helper thread whose TimeEvent resumes the process through onTime. On closing, and
 * before restarting elevated, the user is asked whether to resume all suspended processes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Management;
using System.Security.Cryptography;
using System.IO;
using System.Security.Principal;

namespace StopnGo
{
    public class Form1 : Form
    {
        /// <summary>
        /// Processes this instance has suspended. A refresh replaces the Process objects in the
        /// list view, so entries here may be older objects and are always compared by Id, never by
        /// reference.
        /// </summary>
        List<Process> _suspended = new List<Process>();
        /// <summary>
        /// False while FillProcessesList runs, so txtInfo_TextChanged keeps the Copy button hidden
        /// during the "reading process" progress text.
        /// </summary>
        private bool _initcompleted = false;

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ListView lvProcesses;
        private System.Windows.Forms.ColumnHeader chID;
        private System.Windows.Forms.ColumnHeader chProcess;
        private System.Windows.Forms.ColumnHeader chCommandLine;
        private System.Windows.Forms.TextBox txtInfo;
        private System.Windows.Forms.Button btnCopy;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem tsmSnapshot;
        private System.Windows.Forms.ToolStripMenuItem tsmResumeAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel lblTotal;
        private System.Windows.Forms.ToolStripStatusLabel lblSuspended;
        private System.Windows.Forms.ToolStripMenuItem tsmGoogle;
        private System.Windows.Forms.ToolStripStatusLabel lblUnregistered;
        private System.Windows.Forms.ToolStripMenuItem tsmSuspend;
        private System.Windows.Forms.ToolStripMenuItem tsmResume;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton tbRunAs;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton tbSnapshot;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton1;
        private System.Windows.Forms.ToolStripMenuItem ddbSuspend;
        private System.Windows.Forms.ToolStripMenuItem ddbSuspendByName;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton2;
        private System.Windows.Forms.ToolStripMenuItem ddbResume;
        private System.Windows.Forms.ToolStripMenuItem ddbResumeAll;
        private System.Windows.Forms.ToolStripMenuItem ddbResumeByName;
        private System.Windows.Forms.ToolStripDropDownButton ddbKillTop;
        private System.Windows.Forms.ToolStripMenuItem ddbKill;
        private System.Windows.Forms.ToolStripMenuItem ddbKillByName;
        private System.Windows.Forms.ToolStripButton ddpRefresh;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton3;
        private System.Windows.Forms.ToolStripMenuItem ddbGoogle;
        private System.Windows.Forms.ToolStripMenuItem ddbProperties;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem ddpAbout;
        private ToolStripSeparator toolStripSeparator6;
        private ColumnHeader chDescription;
        private ToolStripMenuItem tsmProperties;
        private ToolStripMenuItem ddbPurchase;

        /// <summary>
        /// Sort direction of the last column click. It is static and flipped on every click,
        /// whichever column was clicked.
        /// </summary>
        private static bool asc = true;

        public Form1()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Sets the title, disables elevation when already elevated, and then checks the license
        /// file. FillProcessesList later re-enables tbRunAs by searching the title for " running as
        /// Administrator", so that text must stay as it is.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            this.Text = Application.ProductName + " v." + Application.ProductVersion;

            // disable the elevation button when already running as Administrator
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            if (principal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                tbRunAs.Enabled = false;
                this.Text += " running as Administrator";
            }


            // A relative name, so the file is looked up in the process's current working
            // directory.
            if (File.Exists("stop-n-go.license"))
            {
                
                // load license info
                string[] sFile = File.ReadAllText("stop-n-go.license").Split(new string[] { "\r\nLicense:\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    // verification
                    this.dsaalg.FromXmlString(_opendata);

                    // The text before the "License:" separator is the signed data, and the text
                    // after it is the Base64 signature. A file without the separator leaves sFile
                    // with one element, so sFile[1] throws, and the catch below reports that
                    // exception.
                    byte[] origData = new System.Text.ASCIIEncoding().GetBytes(sFile[0]);
                    byte[] signature = Convert.FromBase64String(sFile[1]);

                    // The check succeeds only when the signature matches these ASCII bytes under
                    // the key in _opendata, so any edit to the text before the separator makes it
                    // fail.
                    if (dsaalg.VerifyData(origData, signature))
                    {
                        // The registered name is the first line of the file with the "Name: "
                        // prefix removed. For example, "Name: Ann" is shown as "This copy is
                        // registered to: Ann".
                        lblUnregistered.Text = "This copy is registered to: " + File.ReadAllLines("stop-n-go.license")[0].Replace("Name: ", "");
                        lblUnregistered.ForeColor = SystemColors.ControlText;
                        lblUnregistered.BackColor = SystemColors.Control;
                        lblUnregistered.Font = new Font(lblUnregistered.Font, FontStyle.Regular);

                        // Changing reginfo away from its default also keeps the About dialog's
                        // purchase button disabled.
                        reginfo = sFile[0];
                        ddbPurchase.Enabled = false;

                    }
                }
                catch (Exception ex)
                {
                    // Both the exception message and any inner message are shown. A bad Base64
                    // signature or an unreadable key ends up here, and the copy then stays
                    // unregistered.
                    string msg = ex.Message;
                    if (ex.InnerException != null)
                    {
                        msg += "\r\n" + ex.InnerException.Message;
                    }
                    MessageBox.Show(this, msg, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }



        }


        /// <summary>
        /// Filling runs on Shown rather than Load, so the window is already on screen while txtInfo
        /// shows the per-process progress.
        /// </summary>
        private void Form1_Shown(object sender, EventArgs e)
        {
            FillProcessesList();
        }


        /// <summary>
        /// Rebuilds every row from a fresh Process.GetProcesses call, then fills the command-line
        /// column from WMI, and finally restores the earlier selection. The toolbar buttons that
        /// could re-enter the method are disabled while it runs.
        /// </summary>
        void FillProcessesList()
        {
            _initcompleted = false;
            // The selected row is remembered by its process ID.
            string oldId = null;
            if (lvProcesses.SelectedItems.Count > 0)
                oldId = lvProcesses.SelectedItems[0].Text;


            // Re-enabled at the end of the method: tbRunAs only when the title does not mark the
            // process as elevated.
            tbRunAs.Enabled = false;
            ddpRefresh.Enabled = false;

            lvProcesses.Items.Clear();
            // Index 0 is always the generic application icon, which is the default image index
            // passed to each new ListViewItem below.
            imageList1.Images.Clear();
            imageList1.Images.Add(SystemIcons.Application);

            // Each call returns new Process objects, so the Tag of every row is a different object
            // after a refresh.
            Process[] ps = Process.GetProcesses();

            // Paired with EndUpdate after the WMI pass, so the list is redrawn once rather than
            // once per added row.
            lvProcesses.BeginUpdate();

            ListViewItem.ListViewSubItem[] sis;

            foreach (Process p in ps)
            {
                // A process that has ended since GetProcesses may have no name left to read: it
                // is left out.
                try
                {
                    txtInfo.Text = "reading process: " + p.ProcessName;
                }
                catch (InvalidOperationException)
                {
                    continue;
                }
                // The loop runs on the UI thread without pumping messages, so the text box is
                // repainted explicitly to show the progress.
                txtInfo.Update();

                // Leaves out ID 0 and the process named "System".
                if (p.Id > 0 && p.ProcessName != "System")
                {
                    sis = new ListViewItem.ListViewSubItem[]
                    {
                        new ListViewItem.ListViewSubItem() {Name = "chID"}, 
                        new ListViewItem.ListViewSubItem() {Name = "chProcess"},
                        new ListViewItem.ListViewSubItem() {Name = "chDescription"},
                        new ListViewItem.ListViewSubItem() {Name = "chCommandLine"}
                    };

                    // The sub-items are named so that later code can reach them by column name,
                    // for example SubItems["chCommandLine"], instead of by position.
                    ListViewItem liv = new ListViewItem(sis, 0);
                    // Without this, the gray color set on the description sub-item in the catch
                    // below would be replaced by the row's own style.
                    liv.UseItemStyleForSubItems = false;
                    liv.SubItems["chID"].Text = p.Id.ToString();
                    liv.SubItems["chProcess"].Text = p.ProcessName;

                    // Reading MainModule can throw for processes whose module cannot be opened;
                    // the row is still added.
                    try
                    {
                        // add the process description if available
                        if (p.MainModule.FileVersionInfo.FileDescription != "")
                            liv.SubItems["chDescription"].Text = p.MainModule.FileVersionInfo.FileDescription;
                    }
                    catch (Exception err)
                    {
                        // The exception text, lowercased and indented four spaces, takes the place
                        // of the description, and the gray color marks it as not a real
                        // description.
                        liv.SubItems["chDescription"].Text = "    " + err.Message.ToLower();
                        liv.SubItems["chDescription"].ForeColor = Color.Gray;
                    }

                    // Every other handler gets the process from this Tag, so each row must have
                    // one.
                    liv.Tag = p;

                    // Process.GetProcesses creates new objects, so suspended processes are matched
                    // by ID.
                    if (_suspended.Exists(x => x.Id == p.Id))
                    {
                        liv.BackColor = Color.Red;
                        liv.ForeColor = Color.White;
                    }


                    // Icons are cached by process name, so ten processes with the same name cost
                    // one icon extraction.
                    if (!imageList1.Images.ContainsKey(p.ProcessName))
                    {
                        // to avoid any message box issue when the file cannot be accessed
                        try
                        {
                            Icon ico = Icon.ExtractAssociatedIcon(p.MainModule.FileName);
                            imageList1.Images.Add(p.ProcessName, ico);
                        }
                        catch (Exception)
                        {
                            // The generic icon is stored under the name as well, so a process
                            // whose file cannot be read is not retried for the next row of that
                            // name.
                            imageList1.Images.Add(p.ProcessName, SystemIcons.Application);
                        }
                    }
                    liv.ImageKey = p.ProcessName;

                    // add the new item
                    lvProcesses.Items.Add(liv);
                    // Updated per row so the count grows on screen while the list loads.
                    lblTotal.Text = lvProcesses.Items.Count.ToString() + " processes so far";
                }
            }

            // read each command line ...
            txtInfo.Text = "reading commandlines";
            txtInfo.Update();
            // Process does not expose command lines, so they come from WMI in one query and are
            // joined to the rows by process ID.
            var searcher = new ManagementObjectSearcher
            {
                Query = new ObjectQuery("SELECT CommandLine, ProcessId FROM Win32_Process")
            };
            foreach (ManagementObject mo in searcher.Get())
            {
                // CommandLine is null for processes whose command line cannot be read; their
                // column stays empty.
                if (mo.GetPropertyValue("CommandLine") != null)
                {
                    // The exact match of the first column, the ID: a prefix search would take the
                    // row of 12 for 123.
                    ListViewItem liv = lvProcesses.FindItemWithText(mo.GetPropertyValue("ProcessId").ToString(), false, 0, false);
                    // Rows may be missing here: ID 0 and "System" were skipped above, and a
                    // process started after GetProcesses has no row.
                    if (liv != null)
                        liv.SubItems["chCommandLine"].Text = mo.GetPropertyValue("CommandLine").ToString().Replace("\"", "");
                    else
                        Debug.WriteLine(mo.GetPropertyValue("ProcessId").ToString() + " not found");
                }
                // Each ManagementObject is disposed as soon as it has been read, and the searcher
                // after the loop.
                mo.Dispose();
            }
            searcher.Dispose();



            lvProcesses.EndUpdate();

            txtInfo.Text = "";
            lblTotal.Text = lvProcesses.Items.Count.ToString() + " processes so far";

            btnCopy.Visible = false;

            // The "running as Administrator" text appended in Form1_Load is the only signal
            // checked here.
            tbRunAs.Enabled = !Text.Contains("running as Administrator");
            ddpRefresh.Enabled = true;


            // Set before the selection below, so the txtInfo update made by SelectedIndexChanged
            // can show the Copy button.
            _initcompleted = true;

            if (lvProcesses.Items.Count > 0)
            {
                lvProcesses.Items[0].Selected = true;
                lvProcesses.Focus();
            }


            // Restoring the old process overrides the default selection of row 0 made just above.
            ListViewItem oldItem = oldId == null ? null : lvProcesses.FindItemWithText(oldId, false, 0, false);
            if (oldItem != null)
            {
                oldItem.Selected = true;
                oldItem.EnsureVisible();
                lvProcesses.Focus();
            }


        }

        /// <summary>
        /// Sets the text and enabled state of every menu entry from the selected row.
        /// SuspendProcess and ResumeProcess call it with null arguments to refresh the menus after
        /// _suspended changes.
        /// </summary>
        void lvProcesses_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lvProcesses.SelectedItems.Count == 0)
            {
                ddbProperties.Enabled = false;
                ddbProperties.Text = "File properties";
                tsmProperties.Text = "File properties";
                tsmGoogle.Enabled = false;
                ddbGoogle.Enabled = false;
                ddbGoogle.Text = "Search the web";
                tsmResume.Enabled = false;
                ddbResume.Enabled = false;
                ddbResumeByName.Enabled = false;
                ddbResumeByName.Text = "Resume all <>";
                tsmSuspend.Enabled = false;
                ddbSuspend.Enabled = false;
                ddbSuspend.Text = "Suspend";
                ddbSuspendByName.Enabled = false;
                ddbSuspendByName.Text = "Suspend all <>";
                ddbKill.Enabled = false;
                ddbKill.Text = "Kill";
                ddbKillByName.Enabled = false;
                ddbKillByName.Text = "Kill all <>";
            }
            else
            {
                // A refresh creates new Process objects, so a suspended process is matched by ID.
                txtInfo.Text = lvProcesses.SelectedItems[0].SubItems["chCommandLine"].Text;

                // A refresh creates new Process objects, so the suspended check below matches by
                // ID rather than by reference.
                Process p = lvProcesses.SelectedItems[0].Tag as Process;
                bool suspended = _suspended.Exists(x => x.Id == p.Id);

                tsmResume.Enabled = suspended;
                ddbResume.Enabled = suspended;

                // The "all by name" entries are enabled only when more than one process shares the
                // name, and follow each new selection.
                int count = _suspended.FindAll(x => x.ProcessName == p.ProcessName).Count;
                ddbResumeByName.Enabled = count > 1;
                ddbResumeByName.Text = count > 1 ? string.Format("Resume all <{0}> - {1} processes", p.ProcessName, count) : "Resume all <>";

                tsmSuspend.Enabled = true;
                ddbSuspend.Enabled = true;
                ddbSuspend.Text = "Suspend <" + p.ProcessName + ">";

                ddbKill.Enabled = true;
                ddbKill.Text = "Kill <" + p.ProcessName + ">";

                count = FindProcessesByName(p.ProcessName).Count;
                ddbKillByName.Enabled = count > 1;
                ddbKillByName.Text = count > 1 ? string.Format("Kill all <{0}> - {1} processes", p.ProcessName, count) : "Kill all <>";

                ddbSuspendByName.Enabled = count > 1;
                ddbSuspendByName.Text = count > 1 ? string.Format("Suspend all <{0}> - {1} processes", p.ProcessName, count) : "Suspend all <>";


                ddbProperties.Enabled = true;
                ddbProperties.Text = "Properties of <" + p.ProcessName + ">";
                tsmProperties.Enabled = true;
                tsmProperties.Text = "Properties of <" + p.ProcessName + ">";


                ddbGoogle.Enabled = true;
                ddbGoogle.Text = "Search the web for <" + p.ProcessName + ">";
                tsmGoogle.Enabled = true;
                tsmGoogle.Text = "Search the web for <" + p.ProcessName + ">";


                // These two lines override the earlier tsmSuspend.Enabled = true, so the context
                // menu offers only the action that fits the row's current state.
                if (suspended)
                {
                    tsmResume.Enabled = true;
                    tsmSuspend.Enabled = false;
                }
                else
                {
                    tsmResume.Enabled = false;
                    tsmSuspend.Enabled = true;
                }

            }
        }


        /// <summary>
        /// Returns the listed processes of that name.
        /// </summary>
        List<Process> FindProcessesByName(string name)
        {
            // Compares ProcessName exactly and case-sensitively against every row, including the
            // selected row itself.
            List<Process> matches = new List<Process>();
            foreach (ListViewItem item in lvProcesses.Items)
                if ((item.Tag as Process).ProcessName == name)
                    matches.Add(item.Tag as Process);
            return matches;
        }

        /// <summary>
        /// Offers to resume suspended processes first, because the elevated instance starts with an
        /// empty _suspended list. If the user answers No, those processes stay suspended while this
        /// instance still restarts.
        /// </summary>
        private void AsAdministrator()
        {
            ResumeAllSuspended();

            Process p = new Process();
            p.StartInfo.UseShellExecute = true;
            // "runas" with UseShellExecute asks for UAC elevation. If the user declines, Start
            // throws, and the current instance keeps running.
            p.StartInfo.Verb = "runas";
            // Starts the same executable again. Application.Exit runs only after Start has
            // succeeded.
            p.StartInfo.FileName = Application.ExecutablePath;
            try
            {
                p.Start();
            }
            catch (Win32Exception)
            {
                return;
            }

            Application.Exit();
        }

        /// <summary>
        /// Suspends the process behind a row through ThreadMaster, marks the row red and bold,
        /// records the process in _suspended and updates the counters and menus.
        /// </summary>
        void SuspendProcess(ListViewItem itm)
        {
            Process p = (Process)itm.Tag;

            // A process that has exited is not suspended. The user is offered a refresh instead.
            // One that this instance has already suspended is left as it is.
            if (p.HasExited)
            {
                DialogResult dr = MessageBox.Show(this, "The " + p.ProcessName + " process  is no longer running.\r\n\r\nRefresh the process list?", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (dr == DialogResult.Yes)
                    FillProcessesList();

            }
            else if (!_suspended.Exists(x => x.Id == p.Id))
            {

                // The row and the list are updated after this call returns. If it throws, nothing
                // is recorded and the exception leaves the method.
                ThreadMaster.SuspendProcess(p);

                itm.BackColor = Color.Red;
                itm.ForeColor = Color.White;
                itm.Font = new Font(itm.Font, FontStyle.Bold);

                // The object stored here is the one from the current refresh, and later lookups
                // still match by Id.
                _suspended.Add(p);

                ddbResumeAll.Enabled = true;

                lblSuspended.Text = "Suspended: " + _suspended.Count.ToString();
                ColoriseStatusStrip();

                lvProcesses_SelectedIndexChanged(null, null);


                // The auto-resume helper thread starts only in an unregistered copy: the designer
                // sets the status label's background to OrangeRed, and a verified license sets it
                // to Control.
                if (lblUnregistered.BackColor == Color.OrangeRed)
                {
                    // The helper is given only the process ID. When TimeEvent fires, onTime finds
                    // the row by that ID and resumes it on the UI thread.
                    clsHelper helper = new clsHelper((int)p.Id);
                    helper.TimeEvent += new StopnGo.clsHelper.TimeIsGone(onTime);
                    Thread t = new Thread(new ThreadStart(() => helper.Go()));
                    // As a background thread, it does not keep the application alive after the
                    // form closes.
                    t.IsBackground = true;
                    t.Start();
                }

            }
        }

        /// <summary>
        /// Collects the matching rows first and suspends them afterwards. Rows already in
        /// _suspended are skipped by SuspendProcess itself, and an exited process brings up its
        /// refresh prompt.
        /// </summary>
        void SuspendAllByName(string pname)
        {
            List<ListViewItem> procs = new List<ListViewItem>();
            foreach (ListViewItem item in lvProcesses.Items)
                if ((item.Tag as Process).ProcessName == pname)
                    procs.Add(item);

            foreach (ListViewItem item in procs)
                SuspendProcess(item);
        }

        /// <summary>
        /// Resumes through ThreadMaster without checking _suspended first. The menu entries that
        /// call it are enabled only when the selected row is suspended.
        /// </summary>
        void ResumeProcess(ListViewItem itm)
        {
            Process p = (Process)itm.Tag;
            ThreadMaster.ResumeProcess(p);

            itm.BackColor = SystemColors.Window;
            itm.ForeColor = SystemColors.WindowText;
            itm.Font = new Font(itm.Font, FontStyle.Regular);

            // matched by ID, as the list may hold the object of an earlier refresh
            _suspended.RemoveAll(x => x.Id == p.Id);
            
            ddbResumeAll.Enabled = _suspended.Count > 0;

            lblSuspended.Text = "Suspended: " + _suspended.Count.ToString();
            ColoriseStatusStrip();
            lvProcesses_SelectedIndexChanged(null, null);
        }

        /// <summary>
        /// Asks for confirmation once, then resumes and unmarks every suspended process. Answering
        /// No leaves the list as it is, including when called from FormClosing, where the form then
        /// closes anyway.
        /// </summary>
        void ResumeAllSuspended()
        {
            if (_suspended.Count > 0)
            {
                if (MessageBox.Show(this, "Resume all suspended processes?", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Always takes the first entry and removes it, so the loop ends when the list
                    // is empty. A process with no visible row is still resumed and removed.
                    while (_suspended.Count > 0)
                    {
                        Process p = _suspended[0];
                        ThreadMaster.ResumeProcess(p);

                        // visual cue
                        foreach (ListViewItem x in lvProcesses.Items)
                        {
                            if ((x.Tag as Process).Id == p.Id)
                            {
                                x.BackColor = SystemColors.Window;
                                x.ForeColor = SystemColors.WindowText;
                                x.Font = new Font(x.Font, FontStyle.Regular);
                                break;
                            }
                        }

                        // remove from the list
                        _suspended.Remove(p);

                        lblSuspended.Text = "Suspended: " + _suspended.Count.ToString();
                    }


                    ddbResumeAll.Enabled = _suspended.Count > 0;

                    ColoriseStatusStrip();

                }
            }
        }

        /// <summary>
        /// Resumes only the suspended processes whose name equals pname exactly. It asks no
        /// question and does not refresh the menus.
        /// </summary>
        void ResumeAllByName(string pname)
        {

            // ToList copies the matches first, so removing them from _suspended inside the loop
            // does not change the sequence being enumerated.
            List<Process> jobProcs = _suspended.Where(x => x.ProcessName == pname).ToList();
            foreach(Process p in jobProcs)
            {
                ThreadMaster.ResumeProcess(p);

                // visual cue
                foreach (ListViewItem x in lvProcesses.Items)
                {
                    if ((x.Tag as Process).Id == p.Id)
                    {
                        x.BackColor = SystemColors.Window;
                        x.ForeColor = SystemColors.WindowText;
                        x.Font = new Font(x.Font, FontStyle.Regular);
                        break;
                    }
                }

                // remove from the list
                _suspended.Remove(p);

                lblSuspended.Text = "Suspended: " + _suspended.Count.ToString();
            }


            ddbResumeAll.Enabled = _suspended.Count > 0;

            ColoriseStatusStrip();


        }

        /// <summary>
        /// Shared by the single kill and the kill-by-name handlers. The killed process keeps its
        /// row until the next refresh.
        /// </summary>
        void KillProcess(Process p)
        {
            if (p.HasExited)
            {
                DialogResult dr = MessageBox.Show(this, "The " + p.ProcessName + " process  is no longer running.\r\n\r\nRefresh the process list?", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (dr == DialogResult.Yes)
                    FillProcessesList();
            }
            else
            {
                try
                {
                    // Kill can throw, for example when access is denied or the process is already
                    // ending; the message box reports the reason and the other kills in a by-name
                    // loop go on.
                    p.Kill();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, "Unable to terminate process " + p.ProcessName + ".\r\n\r\nReason: " + ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }


        }

        /// <summary>
        /// Raised from the helper's thread, so all list and label work is marshalled to the UI
        /// thread through Invoke, which blocks the calling thread until the delegate has run.
        /// </summary>
        public void onTime(int id)
        {
            this.Invoke((MethodInvoker)delegate 
            {
                // Exact match on the ID column. After a refresh in which the process has gone, no
                // row is found and nothing happens.
                ListViewItem item = lvProcesses.FindItemWithText(id.ToString(), false, 0, false);
                if (item != null)
                {
                    Process p = (Process)item.Tag;
                    ThreadMaster.ResumeProcess(p);

                    item.BackColor = SystemColors.Window;
                    item.ForeColor = SystemColors.WindowText;
                    item.Font = new Font(item.Font, FontStyle.Regular);

                    _suspended.RemoveAll(x => x.Id == id);

                
                    lblSuspended.Text = "Suspended: " + _suspended.Count.ToString();
                    ColoriseStatusStrip();
                
                    // SubItems[1] is the process-name column.
                    MessageBox.Show(this, "Process " + item.SubItems[1].Text + " resumed.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            });
        }

        /// <summary>
        /// Colors the "Suspended" label red with white text while any process is suspended, and
        /// uses the system colors otherwise.
        /// </summary>
        void ColoriseStatusStrip()
        {
            if (_suspended.Count == 0)
            {
                lblSuspended.ForeColor = SystemColors.WindowText;
                lblSuspended.BackColor = SystemColors.Control;

                return;
            }

            lblSuspended.ForeColor = Color.White;
            lblSuspended.BackColor = Color.Red;
        }

        /// <summary>
        /// Closing is never cancelled here, even when the user declines to resume.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            ResumeAllSuspended();
        }

        /// <summary>
        /// The command-line column takes the width left over by the other three columns, minus 25
        /// pixels. For example, 861 - 65 - 220 - 220 - 25 gives 331.
        /// </summary>
        private void lvProcesses_SizeChanged(object sender, EventArgs e)
        {
            lvProcesses.Columns[3].Width = lvProcesses.Width - lvProcesses.Columns[0].Width - lvProcesses.Columns[1].Width - lvProcesses.Columns[2].Width - 25;
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(txtInfo.Text);
        }

        private void txtInfo_TextChanged(object sender, EventArgs e)
        {
            // Copy appears only after the list is filled and only when there is text to copy.
            btnCopy.Visible = txtInfo.Text != "" && _initcompleted;
        }

        /// <summary>
        /// Writes one line per row in the current display order. A red background, set by
        /// SuspendProcess and FillProcessesList, marks a row as suspended.
        /// </summary>
        void MakeSnapshot()
        {
            SaveFileDialog sfd = new SaveFileDialog();
            // The default file name includes the time of day with dashes, for example "...
            // processes snapshot 03-15-2024 14-05-09.csv".
            sfd.FileName = Application.ProductName + " processes snapshot " + DateTime.Now.ToString("MM-dd-yyyy HH-mm-ss") + ".csv";
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                string str = "";
                // Fields are separated by semicolons. The description and command line are quoted,
                // as they may hold semicolons.
                str += "Process ID; Process name; Process description; Process command line\r\n";
                foreach (ListViewItem itm in lvProcesses.Items)
                {
                    if (itm.BackColor == Color.Red)
                        str += "[SUSPENDED] " + itm.Text + "; " + itm.SubItems[1].Text + "; " + Quote(itm.SubItems[2].Text) + "; " + Quote(itm.SubItems[3].Text) + "\r\n";
                    else
                        str += itm.Text + "; " + itm.SubItems[1].Text + "; " + Quote(itm.SubItems[2].Text) + "; " + Quote(itm.SubItems[3].Text) + "\r\n";
                }

                // Overwrites an existing file of the chosen name.
                File.WriteAllText(sfd.FileName, str);

                MessageBox.Show(this, "Snapshot saved.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Wraps a field in double quotes and doubles any quote inside it, so a"b becomes "a""b".
        /// </summary>
        static string Quote(string field)
        {
            return "\"" + field.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Updates the Resume-all entry from _suspended each time the context menu opens, for
        /// example "Resume all suspended (2)".
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            if (_suspended.Count != 0)
                tsmResumeAll.Text = "Resume all suspended (" + _suspended.Count.ToString() + ")";
            else
                tsmResumeAll.Text = "Resume all suspended";

            tsmResumeAll.Enabled = _suspended.Count > 0;
        }

        private void tsmSnapshot_Click(object sender, EventArgs e)
        {
            MakeSnapshot();
        }

        private void tsmResumeAll_Click(object sender, EventArgs e)
        {
            ResumeAllSuspended();
        }

        /// <summary>
        /// Resets all four headers and marks only the clicked one. Because asc starts true and is
        /// flipped first, the first click sorts with asc false and shows the down arrow.
        /// </summary>
        private void lvProcesses_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            lvProcesses.Columns[0].Text = "ID";
            lvProcesses.Columns[1].Text = "Process";
            lvProcesses.Columns[2].Text = "Description";
            lvProcesses.Columns[3].Text = "Command Line";
            asc = !asc;
            lvProcesses.ListViewItemSorter = new ListViewItemComparer(e.Column, asc);
            if (!asc)            
                lvProcesses.Columns[e.Column].Text += "   ↓";
            else
                lvProcesses.Columns[e.Column].Text += "   ↑";
        }

        /// <summary>
        /// The process name is percent-encoded with Uri.EscapeDataString before it is appended to
        /// the query URL, which is opened with the default handler.
        /// </summary>
        private void tsmGoogle_Click(object sender, EventArgs e)
        {
            Process.Start("https://www.google.com/search?q=" + Uri.EscapeDataString(lvProcesses.SelectedItems[0].SubItems["chProcess"].Text));
        }

        private void tsmSuspend_Click(object sender, EventArgs e)
        {
            SuspendProcess(lvProcesses.SelectedItems[0]);
        }

        private void tsmResume_Click(object sender, EventArgs e)
        {
            ResumeProcess(lvProcesses.SelectedItems[0]);
        }

        private void ddbSuspend_Click(object sender, EventArgs e)
        {
            SuspendProcess(lvProcesses.SelectedItems[0]);
        }

        private void ddbResume_Click(object sender, EventArgs e)
        {
            ResumeProcess(lvProcesses.SelectedItems[0]);
        }

        /// <summary>
        /// Only the selected row is killed. ddbKillByName_Click handles every row with the same
        /// name.
        /// </summary>
        private void ddbKill_Click(object sender, EventArgs e)
        {
            KillProcess(lvProcesses.SelectedItems[0].Tag as Process);
 
        }

        private void ddbResumeAll_Click(object sender, EventArgs e)
        {
            ResumeAllSuspended();
        }

        private void tbRunAs_Click(object sender, EventArgs e)
        {
            AsAdministrator();
        }

        private void tbSnapshot_Click(object sender, EventArgs e)
        {
            MakeSnapshot();
        }

        private void ddbSuspendByName_Click(object sender, EventArgs e)
        {
            SuspendAllByName(lvProcesses.SelectedItems[0].SubItems["chProcess"].Text);
        }

        private void ddbResumeByName_Click(object sender, EventArgs e)
        {
            ResumeAllByName(lvProcesses.SelectedItems[0].SubItems["chProcess"].Text);
        }

        private void ddpRefresh_Click(object sender, EventArgs e)
        {
            FillProcessesList();
        }

        private void ddpGoogle_Click(object sender, EventArgs e)
        {
            Process.Start("https://www.google.com/search?q=" + Uri.EscapeDataString(lvProcesses.SelectedItems[0].SubItems["chProcess"].Text));

        }

        /// <summary>
        /// The purchase button is enabled only while reginfo still holds its default, which is
        /// replaced only by a verified license in Form1_Load.
        /// </summary>
        private void ddpAbout_Click(object sender, EventArgs e)
        {
            frmAbout f = new frmAbout();
            f.textBoxDescription.Text = "Registered to: \r\n\r\n" + reginfo;
            f.btnPurchase.Enabled = reginfo == "This copy is not registered yet";
            f.ShowDialog(this);
        }

        /// <summary>
        /// MainModule can throw for processes that cannot be opened, and the message box shows that
        /// exception.
        /// </summary>
        private void ddbProperties_Click(object sender, EventArgs e)
        {
            try
            {
                FilePropertiesAPI.ShowFileProperties(this.Handle, (lvProcesses.SelectedItems[0].Tag as Process).MainModule.FileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #region jumpsearch
        /// <summary>
        /// The text typed so far for jump search. It persists between keystrokes until Escape, a
        /// non-handled key or a failed match resets it.
        /// </summary>
        string searchString = "";
        /// <summary>
        /// Selects the first row whose process name followed by its description, both lowercased,
        /// contains the typed text. Because the two columns are joined, "cd" also matches the name
        /// "abc" with the description "def".
        /// </summary>
        private void lvProcesses_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (Char.IsLetterOrDigit(e.KeyChar))
            {
                if (searchString == "")
                {
                    searchString = e.KeyChar.ToString();
                }
                else
                {
                    searchString += e.KeyChar.ToString();
                }
                e.Handled = true;
            }

            // Escape key resets the search string
            else if (e.KeyChar == (char)Keys.Escape)
            {
                searchString = "";
                e.Handled = true;
            }

            // Backspace key removes the last character from the search string
            else if (e.KeyChar == (char)Keys.Back)
            {
                if(searchString.Length > 0) searchString = searchString.Remove(searchString.Length - 1);
                e.Handled = true;
            }

            // Clear the string if the command need not handle this key stroke.
            else
            {
                // Any other character, such as a space or punctuation mark, clears the search and
                // is passed on to the list view.
                searchString = "";
            }

            if (searchString != "")
            {
                try
                {
                    // First throws InvalidOperationException when no row matches, which sends
                    // control to the catch below.
                    ListViewItem lvi1 = lvProcesses.Items.Cast<ListViewItem>().First(x => (x.SubItems[1].Text.ToLower()+x.SubItems[2].Text.ToLower()).Contains(searchString.ToLower()));
                    if (lvi1 != null)
                    {
                        lvi1.Selected = true;
                        lvi1.Focused = true;
                        lvi1.EnsureVisible();
                    }
                }
                catch (Exception)
                {
                    // On no match, the search restarts from the last key alone. For example, "xq"
                    // with no match becomes "q".
                    searchString = e.KeyChar.ToString();
                    try
                    {
                        ListViewItem lvi1 = lvProcesses.Items.Cast<ListViewItem>().First(x => (x.SubItems[1].Text.ToLower() + x.SubItems[2].Text.ToLower()).Contains(searchString.ToLower()));
                        if (lvi1 != null)
                        {
                            lvi1.Selected = true;
                            lvi1.Focused = true;
                            lvi1.EnsureVisible();
                        }
                    }
                    catch (Exception) { }
                }
            }
        }


        #endregion

        /// <summary>
        /// Collects the rows named like the selected one before killing any of them. Each kill runs
        /// through KillProcess, which reports its own failures.
        /// </summary>
        private void ddbKillByName_Click(object sender, EventArgs e)
        {
            List<Process> procs = new List<Process>();
            foreach (ListViewItem item in lvProcesses.Items)
                if ((item.Tag as Process).ProcessName == lvProcesses.SelectedItems[0].SubItems["chProcess"].Text)
                    procs.Add(item.Tag as Process);

            foreach (Process p in procs)
                KillProcess(p);
        }

        private void tsmProperties_Click(object sender, EventArgs e)
        {
            ddbProperties_Click(sender, e);
        }

        private void lblUnregistered_Click(object sender, EventArgs e)
        {
            ddpAbout_Click(sender, e);
        }

        private void ddbPurchase_Click(object sender, EventArgs e)
        {
            ddpAbout_Click(sender, e);
        }

        /// <summary>
        /// Disposes the designer container, which owns the context menu and the image list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls and wires every event handler used above, including
        /// Load, Shown and FormClosing on the form itself.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.lvProcesses = new System.Windows.Forms.ListView();
            this.chID = new System.Windows.Forms.ColumnHeader();
            this.chProcess = new System.Windows.Forms.ColumnHeader();
            this.chDescription = new System.Windows.Forms.ColumnHeader();
            this.chCommandLine = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmSuspend = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmResume = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmSnapshot = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmResumeAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmGoogle = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.txtInfo = new System.Windows.Forms.TextBox();
            this.btnCopy = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lblTotal = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblSuspended = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblUnregistered = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this.ddbSuspend = new System.Windows.Forms.ToolStripMenuItem();
            this.ddbSuspendByName = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripDropDownButton2 = new System.Windows.Forms.ToolStripDropDownButton();
            this.ddbResume = new System.Windows.Forms.ToolStripMenuItem();
            this.ddbResumeAll = new System.Windows.Forms.ToolStripMenuItem();
            this.ddbResumeByName = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.ddbKillTop = new System.Windows.Forms.ToolStripDropDownButton();
            this.ddbKill = new System.Windows.Forms.ToolStripMenuItem();
            this.ddbKillByName = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tbRunAs = new System.Windows.Forms.ToolStripButton();
            this.tbSnapshot = new System.Windows.Forms.ToolStripButton();
            this.ddpRefresh = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripDropDownButton3 = new System.Windows.Forms.ToolStripDropDownButton();
            this.ddbGoogle = new System.Windows.Forms.ToolStripMenuItem();
            this.ddbProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.ddpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.ddbPurchase = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lvProcesses
            // 
            this.lvProcesses.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvProcesses.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lvProcesses.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chID,
            this.chProcess,
            this.chDescription,
            this.chCommandLine});
            this.lvProcesses.ContextMenuStrip = this.contextMenuStrip1;
            this.lvProcesses.FullRowSelect = true;
            this.lvProcesses.HideSelection = false;
            this.lvProcesses.Location = new System.Drawing.Point(0, 31);
            this.lvProcesses.MultiSelect = false;
            this.lvProcesses.Name = "lvProcesses";
            this.lvProcesses.ShowGroups = false;
            this.lvProcesses.ShowItemToolTips = true;
            this.lvProcesses.Size = new System.Drawing.Size(861, 585);
            this.lvProcesses.SmallImageList = this.imageList1;
            this.lvProcesses.TabIndex = 0;
            this.lvProcesses.UseCompatibleStateImageBehavior = false;
            this.lvProcesses.View = System.Windows.Forms.View.Details;
            this.lvProcesses.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvProcesses_ColumnClick);
            this.lvProcesses.SelectedIndexChanged += new System.EventHandler(this.lvProcesses_SelectedIndexChanged);
            this.lvProcesses.SizeChanged += new System.EventHandler(this.lvProcesses_SizeChanged);
            this.lvProcesses.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lvProcesses_KeyPress);
            // 
            // chID
            // 
            this.chID.Text = "ID";
            this.chID.Width = 65;
            // 
            // chProcess
            // 
            this.chProcess.Text = "Process";
            this.chProcess.Width = 220;
            // 
            // chDescription
            // 
            this.chDescription.Text = "Description";
            this.chDescription.Width = 220;
            // 
            // chCommandLine
            // 
            this.chCommandLine.Text = "Command Line";
            this.chCommandLine.Width = 330;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmSuspend,
            this.tsmResume,
            this.toolStripMenuItem1,
            this.tsmSnapshot,
            this.tsmResumeAll,
            this.toolStripSeparator1,
            this.tsmGoogle,
            this.tsmProperties});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(192, 148);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // tsmSuspend
            // 
            this.tsmSuspend.Name = "tsmSuspend";
            this.tsmSuspend.Size = new System.Drawing.Size(191, 22);
            this.tsmSuspend.Text = "Suspend";
            this.tsmSuspend.Click += new System.EventHandler(this.tsmSuspend_Click);
            // 
            // tsmResume
            // 
            this.tsmResume.Name = "tsmResume";
            this.tsmResume.Size = new System.Drawing.Size(191, 22);
            this.tsmResume.Text = "Resume";
            this.tsmResume.Click += new System.EventHandler(this.tsmResume_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(188, 6);
            // 
            // tsmSnapshot
            // 
            this.tsmSnapshot.Name = "tsmSnapshot";
            this.tsmSnapshot.Size = new System.Drawing.Size(191, 22);
            this.tsmSnapshot.Text = "Take snapshot";
            this.tsmSnapshot.Click += new System.EventHandler(this.tsmSnapshot_Click);
            // 
            // tsmResumeAll
            // 
            this.tsmResumeAll.Name = "tsmResumeAll";
            this.tsmResumeAll.Size = new System.Drawing.Size(191, 22);
            this.tsmResumeAll.Text = "Resume all suspended";
            this.tsmResumeAll.Click += new System.EventHandler(this.tsmResumeAll_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(188, 6);
            // 
            // tsmGoogle
            // 
            this.tsmGoogle.Name = "tsmGoogle";
            this.tsmGoogle.Size = new System.Drawing.Size(191, 22);
            this.tsmGoogle.Text = "Search the web";
            this.tsmGoogle.Click += new System.EventHandler(this.tsmGoogle_Click);
            // 
            // tsmProperties
            // 
            this.tsmProperties.Name = "tsmProperties";
            this.tsmProperties.Size = new System.Drawing.Size(191, 22);
            this.tsmProperties.Text = "Properties";
            this.tsmProperties.Click += new System.EventHandler(this.tsmProperties_Click);
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // txtInfo
            // 
            this.txtInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtInfo.ForeColor = System.Drawing.SystemColors.GrayText;
            this.txtInfo.HideSelection = false;
            this.txtInfo.Location = new System.Drawing.Point(0, 622);
            this.txtInfo.Multiline = true;
            this.txtInfo.Name = "txtInfo";
            this.txtInfo.ReadOnly = true;
            this.txtInfo.Size = new System.Drawing.Size(861, 87);
            this.txtInfo.TabIndex = 7;
            this.txtInfo.TextChanged += new System.EventHandler(this.txtInfo_TextChanged);
            // 
            // btnCopy
            // 
            this.btnCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCopy.FlatAppearance.BorderSize = 0;
            this.btnCopy.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnCopy.Location = new System.Drawing.Point(805, 684);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(59, 25);
            this.btnCopy.TabIndex = 8;
            this.btnCopy.Text = "Copy";
            this.btnCopy.UseVisualStyleBackColor = true;
            this.btnCopy.Visible = false;
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblTotal,
            this.lblSuspended,
            this.lblUnregistered});
            this.statusStrip1.Location = new System.Drawing.Point(0, 712);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(864, 24);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 12;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // lblTotal
            // 
            this.lblTotal.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.lblTotal.Name = "lblTotal";
            this.lblTotal.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.lblTotal.Size = new System.Drawing.Size(80, 19);
            this.lblTotal.Text = "Processes: 0";
            // 
            // lblSuspended
            // 
            this.lblSuspended.Name = "lblSuspended";
            this.lblSuspended.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.lblSuspended.Size = new System.Drawing.Size(83, 19);
            this.lblSuspended.Text = "Suspended: 0";
            // 
            // lblUnregistered
            // 
            this.lblUnregistered.BackColor = System.Drawing.Color.OrangeRed;
            this.lblUnregistered.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.lblUnregistered.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblUnregistered.ForeColor = System.Drawing.Color.White;
            this.lblUnregistered.Name = "lblUnregistered";
            this.lblUnregistered.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.lblUnregistered.Size = new System.Drawing.Size(686, 19);
            this.lblUnregistered.Spring = true;
            this.lblUnregistered.Text = "UNREGISTERED COPY - click here to register";
            this.lblUnregistered.Click += new System.EventHandler(this.lblUnregistered_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator4,
            this.toolStripDropDownButton1,
            this.toolStripDropDownButton2,
            this.toolStripSeparator5,
            this.ddbKillTop,
            this.toolStripSeparator3,
            this.tbRunAs,
            this.tbSnapshot,
            this.ddpRefresh,
            this.toolStripSeparator6,
            this.toolStripDropDownButton3});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.Size = new System.Drawing.Size(864, 30);
            this.toolStrip1.TabIndex = 19;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 24);
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.AutoToolTip = false;
            this.toolStripDropDownButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ddbSuspend,
            this.ddbSuspendByName});
            this.toolStripDropDownButton1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.toolStripDropDownButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButton1.Image")));
            this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Size = new System.Drawing.Size(71, 21);
            this.toolStripDropDownButton1.Text = "Suspend";
            // 
            // ddbSuspend
            // 
            this.ddbSuspend.Name = "ddbSuspend";
            this.ddbSuspend.Size = new System.Drawing.Size(178, 22);
            this.ddbSuspend.Text = "Suspend selected";
            this.ddbSuspend.Click += new System.EventHandler(this.ddbSuspend_Click);
            // 
            // ddbSuspendByName
            // 
            this.ddbSuspendByName.Name = "ddbSuspendByName";
            this.ddbSuspendByName.Size = new System.Drawing.Size(178, 22);
            this.ddbSuspendByName.Text = "Suspend all";
            this.ddbSuspendByName.Click += new System.EventHandler(this.ddbSuspendByName_Click);
            // 
            // toolStripDropDownButton2
            // 
            this.toolStripDropDownButton2.AutoToolTip = false;
            this.toolStripDropDownButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ddbResume,
            this.ddbResumeAll,
            this.ddbResumeByName});
            this.toolStripDropDownButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButton2.Image")));
            this.toolStripDropDownButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton2.Name = "toolStripDropDownButton2";
            this.toolStripDropDownButton2.Size = new System.Drawing.Size(67, 21);
            this.toolStripDropDownButton2.Text = "Resume";
            // 
            // ddbResume
            // 
            this.ddbResume.Name = "ddbResume";
            this.ddbResume.Size = new System.Drawing.Size(207, 22);
            this.ddbResume.Text = "Resume selected";
            this.ddbResume.Click += new System.EventHandler(this.ddbResume_Click);
            // 
            // ddbResumeAll
            // 
            this.ddbResumeAll.Enabled = false;
            this.ddbResumeAll.Name = "ddbResumeAll";
            this.ddbResumeAll.Size = new System.Drawing.Size(207, 22);
            this.ddbResumeAll.Text = "Resume all suspended";
            this.ddbResumeAll.Click += new System.EventHandler(this.ddbResumeAll_Click);
            // 
            // ddbResumeByName
            // 
            this.ddbResumeByName.Name = "ddbResumeByName";
            this.ddbResumeByName.Size = new System.Drawing.Size(207, 22);
            this.ddbResumeByName.Text = "Reume all []";
            this.ddbResumeByName.Click += new System.EventHandler(this.ddbResumeByName_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 24);
            // 
            // ddbKillTop
            // 
            this.ddbKillTop.AutoToolTip = false;
            this.ddbKillTop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ddbKillTop.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ddbKill,
            this.ddbKillByName});
            this.ddbKillTop.Image = ((System.Drawing.Image)(resources.GetObject("ddbKillTop.Image")));
            this.ddbKillTop.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ddbKillTop.Name = "ddbKillTop";
            this.ddbKillTop.Size = new System.Drawing.Size(38, 21);
            this.ddbKillTop.Text = "Kill";
            // 
            // ddbKill
            // 
            this.ddbKill.Name = "ddbKill";
            this.ddbKill.Size = new System.Drawing.Size(145, 22);
            this.ddbKill.Text = "Kill selected";
            this.ddbKill.Click += new System.EventHandler(this.ddbKill_Click);
            // 
            // ddbKillByName
            // 
            this.ddbKillByName.Name = "ddbKillByName";
            this.ddbKillByName.Size = new System.Drawing.Size(145, 22);
            this.ddbKillByName.Text = "Kill all []";
            this.ddbKillByName.Click += new System.EventHandler(this.ddbKillByName_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 24);
            // 
            // tbRunAs
            // 
            this.tbRunAs.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tbRunAs.Image = ((System.Drawing.Image)(resources.GetObject("tbRunAs.Image")));
            this.tbRunAs.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbRunAs.Name = "tbRunAs";
            this.tbRunAs.Size = new System.Drawing.Size(108, 21);
            this.tbRunAs.Text = "as Administrator";
            this.tbRunAs.Click += new System.EventHandler(this.tbRunAs_Click);
            // 
            // tbSnapshot
            // 
            this.tbSnapshot.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tbSnapshot.Image = ((System.Drawing.Image)(resources.GetObject("tbSnapshot.Image")));
            this.tbSnapshot.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbSnapshot.Name = "tbSnapshot";
            this.tbSnapshot.Size = new System.Drawing.Size(66, 21);
            this.tbSnapshot.Text = "Snapshot";
            this.tbSnapshot.Click += new System.EventHandler(this.tbSnapshot_Click);
            // 
            // ddpRefresh
            // 
            this.ddpRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ddpRefresh.Image = ((System.Drawing.Image)(resources.GetObject("ddpRefresh.Image")));
            this.ddpRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ddpRefresh.Name = "ddpRefresh";
            this.ddpRefresh.Size = new System.Drawing.Size(76, 21);
            this.ddpRefresh.Text = "Refresh list";
            this.ddpRefresh.Click += new System.EventHandler(this.ddpRefresh_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 24);
            // 
            // toolStripDropDownButton3
            // 
            this.toolStripDropDownButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton3.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ddbGoogle,
            this.ddbProperties,
            this.toolStripMenuItem2,
            this.ddpAbout,
            this.ddbPurchase});
            this.toolStripDropDownButton3.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButton3.Image")));
            this.toolStripDropDownButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton3.Name = "toolStripDropDownButton3";
            this.toolStripDropDownButton3.Size = new System.Drawing.Size(66, 21);
            this.toolStripDropDownButton3.Text = "More ...";
            // 
            // ddbGoogle
            // 
            this.ddbGoogle.Name = "ddbGoogle";
            this.ddbGoogle.Size = new System.Drawing.Size(136, 22);
            this.ddbGoogle.Text = "Search";
            this.ddbGoogle.Click += new System.EventHandler(this.ddpGoogle_Click);
            // 
            // ddbProperties
            // 
            this.ddbProperties.Name = "ddbProperties";
            this.ddbProperties.Size = new System.Drawing.Size(136, 22);
            this.ddbProperties.Text = "Properties";
            this.ddbProperties.Click += new System.EventHandler(this.ddbProperties_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(133, 6);
            // 
            // ddpAbout
            // 
            this.ddpAbout.Name = "ddpAbout";
            this.ddpAbout.Size = new System.Drawing.Size(136, 22);
            this.ddpAbout.Text = "About";
            this.ddpAbout.Click += new System.EventHandler(this.ddpAbout_Click);
            // 
            // ddbPurchase
            // 
            this.ddbPurchase.Name = "ddbPurchase";
            this.ddbPurchase.Size = new System.Drawing.Size(136, 22);
            this.ddbPurchase.Text = "Register";
            this.ddbPurchase.Click += new System.EventHandler(this.ddbPurchase_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(864, 736);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.btnCopy);
            this.Controls.Add(this.txtInfo);
            this.Controls.Add(this.lvProcesses);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(880, 775);
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Form1";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Shown += new System.EventHandler(this.Form1_Shown);
            this.contextMenuStrip1.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Signing string 
        /// <summary>
        /// Receives the key from _opendata in Form1_Load before any signature is checked.
        /// </summary>
        DSACryptoServiceProvider dsaalg = new DSACryptoServiceProvider();
        /// <summary>
        /// Key parameters in the XML format read by FromXmlString. The XML has no private element,
        /// so it can only verify signatures.
        /// </summary>
        internal string _opendata = "<DSAKeyValue>" +
            "<P>3HTl/CkRd5ZyivLZtdKR6xWHRwH/wAz9BU0OocN00QDIPnrlYLi6hlaOf+auui5aXxYGOJBW" +
            "OEK5EwE8ZlulLTX4uzLGclEd7bI3i5bKMgbSnY8Dd/U7sTGJ0pAtNIS+KFIgMjqDU/lfqLIyyREP8tQY" +
            "Lq5YgIugrKPR0+Cm/EE=</P>" +
            "<Q>sBLHcXfnNMiQCYGcue7iRVY3u30=</Q>" +
            "<G>JgF+1tlfNunp3bgGKHCCxf+zlWQQsiHCIp7l1/nJz6IfsLodY21ppFZe6TjmO9FaP8NiUu0K" +
            "DSagnwVO142eqxKIWQh8d+ghzqBjfmmCI0TDG/SObhkzNVh8XzAaQo8tPpboV+eM5SfGTdPeRw2FgIgO" +
            "Bg8hV44N9r/9xVf+VrM=</G>" +
            "<Y>XgQB6iGR1hKtWuWWDnl6xkCYfKtsvwmxPqDJvXxgZ7oGfT5zJvFWD21WzPVd+NkO4ZbIV22TcoHY" +
            "UGl3LKkYqCrSxG1Lq7w+D6jQCQsR/C+zIbiVKWPFU+v+mBDUdvu5RggKnYFVhh5GTkvF903OV/T0oxmT" +
            "9LZsFCaKva40X6A=</Y>" +
            "<Seed>mciQze39wNWNvTZusQKM2ub93wU=</Seed>" +
            "<PgenCounter>Au8=</PgenCounter>" +
            "</DSAKeyValue>";

        /// <summary>
        /// Holds this default text until a verified license replaces it with the signed text, and
        /// ddpAbout_Click compares against this exact string.
        /// </summary>
        private string reginfo="This copy is not registered yet";


        #endregion Signing string
    }

}
