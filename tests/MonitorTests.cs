/*
 * Drives the Monitor form against the server's WindowsService running in-process: the constructor
 * starts the service and shows the form, and Dispose closes both. Tests press the form's buttons
 * and answer the modal dialogs those buttons open through a timer. They poll the log and the task
 * grid while pumping Windows messages, so the form's own polling and updates can run.
 */
extern alias Server;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Monitor;
using Server::FleetEngineServer;
using Xunit;

namespace Tests
{
    /// <summary>The Monitor window against the real server classes, hosted on loopback with the engine stand-in.</summary>
    public class MonitorTests : IDisposable
    {
        readonly WindowsService service = new WindowsService();
        readonly frmMonitor monitor;

        public MonitorTests()
        {
            // As the Monitor's Program.Main sets it.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            // Both settings come before the form is created, so building its controls installs no
            // Windows Forms context on this thread.
            SynchronizationContext.SetSynchronizationContext(null);
            monitor = new frmMonitor();
            ServerTests.Service(service, "OnStart");
            monitor.Show();
        }

        public void Dispose()
        {
            monitor.Close();
            ServerTests.Service(service, "OnStop");
        }

        static void WaitFor(Func<bool> condition, int seconds = 15)
        {
            // Application.DoEvents keeps the form processing messages between checks; the
            // condition is asserted once more at the end, so a 15-second timeout fails the test.
            for (var until = DateTime.Now.AddSeconds(seconds); !condition() && DateTime.Now < until; Thread.Sleep(20))
                Application.DoEvents();
            Assert.True(condition());
        }

        /// <summary>
        /// Searches depth-first through nested controls and yields the first match, or null.
        /// </summary>
        static Control FindIn(Control parent, Func<Control, bool> match) =>
            parent.Controls.Cast<Control>().Select(c => match(c) ? c : FindIn(c, match)).FirstOrDefault(c => c != null);

        /// <summary>Clicks a button of the monitor and answers the dialog it opens with the first of its buttons that matches.</summary>
        void Click(string button, Action<Form> answer = null)
        {
            // PerformClick blocks while the dialog it opens is modal, so the answer comes from a
            // Windows Forms timer, which still ticks inside the dialog's message loop.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // The dialog is the visible modal form other than the monitor; until it appears
                // the tick does nothing, and once it is answered the timer stops.
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != monitor && f.Visible && f.Modal);
                if (dialog == null) return;
                timer.Stop();
                answer(dialog);
            };
            if (answer != null) timer.Start();
            FormTests.Find<Button>(monitor, button).PerformClick();
            timer.Dispose();
        }

        /// <summary>Presets the monitor's file dialog with a path and presses its Open or Save button.</summary>
        void ClickWithFile(string button, string dialogField, string path)
        {
            ((FileDialog)typeof(frmMonitor).GetField(dialogField, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(monitor)).FileName = path;
            // The private dialog field gets the path before the click, so pressing the dialog's
            // Open or Save button accepts that file.
            Click(button, dialog => ((Button)FindIn(dialog, c => c is Button && (c.Text == "Open" || c.Text == "Save"))).PerformClick());
        }

        string Log => FormTests.Find<RichTextBox>(monitor, "tbLog").Text;
        DataGridView Grid => FormTests.Find<DataGridView>(monitor, "dgvServerTasks");

        [Fact]
        public void StartMonitorGetResultAndStop()
        {
            ClickWithFile("btnStartSpecific", "openFileDialog1", ConverterTests.Data("plan-input.xml"));
            string taskId = ServerTests.Client().GetStatusAll().Single().Id;

            // offWindowThread records whether any change to the grid's binding list arrives from a
            // thread other than the window's.
            bool offWindowThread = false;
            ((BindingSource)Grid.DataSource).ListChanged += (s, e) => offWindowThread |= monitor.InvokeRequired;
            FormTests.Find<CheckBox>(monitor, "cbMonitor").Checked = true;
            WaitFor(() => Grid.Rows.Count == 1 && (string)Grid.Rows[0].Cells["clmnTaskId"].Value == taskId);
            WaitFor(() => (int)Grid.Rows[0].Cells["clmnProgress"].Value == 100);
            Assert.False(offWindowThread);                      // polls change the bound grid on its own thread only
            Assert.Equal("3", Grid.Rows[0].Cells["clmnBankCost"].Value.ToString());
            // Selecting a cell in the row picks the task for Get Result and Stop.
            Grid.CurrentCell = Grid.Rows[0].Cells[1];

            string result = Path.Combine(GisFiles.TempDir(), "result.xml");
            ClickWithFile("btnGetResult", "saveFileDialog1", result);
            Assert.Contains("<Job Id=\"J2\" />", File.ReadAllText(result));
            string stopped = Path.Combine(GisFiles.TempDir(), "stopped.xml");
            ClickWithFile("btnStopSpecific", "saveFileDialog1", stopped);
            Assert.Contains("<UnassignedJobs>", File.ReadAllText(stopped));
            FormTests.Find<CheckBox>(monitor, "cbMonitor").Checked = false;
        }

        [Fact]
        public void WrongFilesMissingSelectionAndUnreachableServerAreReported()
        {
            ClickWithFile("btnStartSpecific", "openFileDialog1", ConverterTests.Data("plan-output.xml"));
            // A result file is not valid input, so deserializing it fails and no task is started.
            WaitFor(() => Log.Contains("There is an error in XML document"));
            Assert.Empty(ServerTests.Client().GetStatusAll());
            // Settings.xml allows four running tasks; the server refuses a fifth with its typed fault.
            for (int i = 0; i < 4; i++)
                ServerTests.Client().OptimizeStart(File.ReadAllText(ConverterTests.Data("plan-input.xml")));
            ClickWithFile("btnStartSpecific", "openFileDialog1", ConverterTests.Data("plan-input.xml"));
            // Four tasks started directly fill the limit, so the monitor's start is refused and
            // the fault message is logged.
            WaitFor(() => Log.Contains("FleetEngine error: Error while executing StartTask. the maximum number of tasks (4) is running"));

            string asked = null;
            // The dialog's caption is read, and the dialog is closed instead of pressed.
            Click("btnGetResult", dialog => { asked = dialog.Text; dialog.Close(); });
            Assert.Equal("Task not selected", asked);

            // Port 1 on loopback has no listener, so polling fails, is logged and clears the
            // checkbox.
            FormTests.Find<TextBox>(monitor, "tbServerIP").Text = "127.0.0.1:1";
            var toggle = FormTests.Find<CheckBox>(monitor, "cbMonitor");
            toggle.Checked = true;
            WaitFor(() => Log.Contains("Connection error") && !toggle.Checked);
        }
    }
}
