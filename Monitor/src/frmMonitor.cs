/*
 * Polls a FleetEngine SOAP service over HTTP and shows its tasks in a grid bound to a list, and
 * also lets the user start a task from an XML input file, stop a selected task, or save a task's
 * result XML. Checking the Monitor button starts a background thread that calls GetStatusAll every
 * 3 seconds, compares the reply with the bound list by task id, and hands deletions, updates and
 * insertions to the UI thread through Invoke. Two AutoResetEvents coordinate shutdown: the UI sets
 * one to end the poll loop, then waits on the other while still pumping messages, so the thread's
 * pending Invoke calls can finish. Service calls are wrapped in RunWithExceptionHandling, which
 * turns failures into red log lines instead of exceptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using FleetEngine;
using FEService = FleetEngineSOAPClient.FEService;

namespace Monitor
{
    public partial class frmMonitor: Form
    {
        /// <summary>
        /// Row model for the grid. Each setter raises PropertyChanged, so when the poll loop
        /// updates a task in place, the BindingList refreshes that row. Grid columns bind to these
        /// properties through the DataPropertyName values set in the Designer, so renaming a
        /// property also needs the matching Designer change.
        /// </summary>
        private class ServerTaskInfo: INotifyPropertyChanged
        {
            #region INotifyPropertyChanged Members

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// The name passed in must match the property name exactly, or the bound cell will not
            /// refresh.
            /// </summary>
            private void NotifyPropertyChanged(String info)
            {
                if(PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(info));
                }
            }

            #endregion

            #region Properties
            private int _index;
            public int Index
            {
                get { return _index; }
                set
                {
                    _index = value;
                    NotifyPropertyChanged("Index");
                }
            }
            private double _cost;
            public double Cost
            {
                get { return _cost; }
                set
                {
                    _cost = value;
                    NotifyPropertyChanged("Cost");
                }
            }
            private string _statusCode;
            public string StatusCode
            {
                get { return _statusCode; }
                set
                {
                    _statusCode = value;
                    NotifyPropertyChanged("StatusCode");
                }
            }
            private string _taskId;
            public string TaskId
            {
                get { return _taskId; }
                set
                {
                    _taskId = value;
                    NotifyPropertyChanged("TaskId");
                }
            }
            private int _progress;
            public int Progress
            {
                get { return _progress; }
                set
                {
                    _progress = value;
                    NotifyPropertyChanged("Progress");
                }
            }
            /// <summary>
            /// Keeps the whole last status reply from the service. GetResult and the stop path read
            /// its Id to address the task, while the other properties hold rounded copies for
            /// display.
            /// </summary>
            private FEService.StatusInfo _statusInfo;
            public FEService.StatusInfo StatusInfo
            {
                get { return _statusInfo; }
                set
                {
                    _statusInfo = value;
                    NotifyPropertyChanged("StatusInfo");
                }
            }
            private double _totalDist;
            public double TotalDist
            {
                get { return _totalDist; }
                set
                {
                    _totalDist = value;
                    NotifyPropertyChanged("TotalDist");
                }
            }
            private double _totalTime;
            public double TotalTime
            {
                get { return _totalTime; }
                set
                {
                    _totalTime = value;
                    NotifyPropertyChanged("TotalTime");
                }
            }
            private double _bankCost;
            public double BankCost
            {
                get { return _bankCost; }
                set
                {
                    _bankCost = value;
                    NotifyPropertyChanged("BankCost");
                }
            }
            private int _numberOfRoutes;
            public int NumberOfRoutes
            {
                get { return _numberOfRoutes; }
                set
                {
                    _numberOfRoutes = value;
                    NotifyPropertyChanged("NumberOfRoutes");
                }
            }
            #endregion
        }

        /// <summary>
        /// Pairs a row already in the grid with the fresh status the service returned for the same
        /// task id, so UpdateTaskGrid can overwrite that row in place instead of replacing it.
        /// </summary>
        private class ModifiedTaskItem
        {
            public ServerTaskInfo Old { get; set; }
            public FEService.StatusInfo New { get; set; }
        }

		/// <summary>
		/// The one list behind the grid. The poll thread reads it to compute differences, and the
		/// UI thread changes it inside UpdateTaskGrid and the index renumbering.
		/// </summary>
		private readonly BindingList<ServerTaskInfo> _ServerTasksList = new BindingList<ServerTaskInfo>();


        /// <summary>
        /// Packs the client and the task id into one object, because Thread.Start with a parameter
        /// passes a single object to StopWaiter.
        /// </summary>
        private struct ThreadStartParameters
        {
            public FEService.RWFleetEngineClient Client { get; set; }
            public String TaskId { get; set; }
        }


		public frmMonitor()
		{
		    InitializeComponent();
            // The grid stays disabled until the first poll has filled it, and it is disabled again
            // when monitoring is switched off. AutoGenerateColumns is off, so only the Designer's
            // columns are shown.
            dgvServerTasks.Enabled = false;
            dgvServerTasks.AutoGenerateColumns = false;

            BindingSource bindingSource = new BindingSource();
            bindingSource.DataSource = _ServerTasksList;

            dgvServerTasks.DataSource = bindingSource;
		}
        
        private Thread monitorThread;
        /// <summary>
        /// Set by the poll thread when it leaves its loop; StopMonitoring waits on it.
        /// </summary>
        private AutoResetEvent MonitorStoppedTrigger;
        /// <summary>
        /// Set by the UI to end the poll loop. The loop waits on it for 3 seconds between polls, so
        /// a stop request ends that wait at once.
        /// </summary>
        private AutoResetEvent StopMonitoringTrigger;
        
        /// <summary>
        /// Can be called from any thread: Invoke runs the append on the UI thread and blocks the
        /// caller until it is done. A newline goes in before each entry, so the box starts with an
        /// empty line. SelectionColor set after the newline colours only the text appended next.
        /// </summary>
        private void Log(string aString, Color aColor)
        {
            Invoke(new Action<string, Color>((t, c) =>
                                            {
                                                tbLog.AppendText(Environment.NewLine);
                                                tbLog.SelectionColor = c;
                                                tbLog.AppendText(t);
                                                tbLog.Refresh();
                                            }),
                   aString, aColor);
        }
        private void Log(string aString)
        {
            Log(aString, Color.Black);
        }

        private FEService.RWFleetEngineClient GetNewFEServerClient()
        {
            BasicHttpBinding myBinding = new BasicHttpBinding { MaxReceivedMessageSize = 10485760 };
            myBinding.ReaderQuotas.MaxStringContentLength = 10000000;
        
            string RWWEBSERVICE_URL = "http://" + tbServerIP.Text + "/IRWFleetEngine";

			EndpointAddress myEndpointAddress = new EndpointAddress(RWWEBSERVICE_URL);
			return new FEService.RWFleetEngineClient(myBinding, myEndpointAddress);
        }

        /// <summary>
        /// Runs on the UI thread, via Invoke from Monitoring. It deletes first, then updates, then
        /// inserts, and it loops over ToList copies of the lists it is given. A deleted id is
        /// removed by finding the first row that has that id.
        /// </summary>
        private void UpdateTaskGrid(List<string> serverDeletedTaskIdList, List<ModifiedTaskItem> serverModifiedTasksList, List<FEService.StatusInfo> serverInsertedTaskList)
        {
            foreach (var deletedItem in serverDeletedTaskIdList.ToList())
            {
                ServerTaskInfo task = _ServerTasksList.Where(i => i.TaskId == deletedItem).FirstOrDefault();
                _ServerTasksList.Remove(task);
            }

            foreach (var modifiedItem in serverModifiedTasksList.ToList())
            {
                var newTask = modifiedItem.New;
                var taskToUpdate = modifiedItem.Old;
                
                taskToUpdate.StatusInfo = newTask;

                // The int cast drops any fraction, e.g. 99.9 shows as 99. Math.Round rounds half
                // to even, so 1234.6 becomes 1235 and 2.5 becomes 2. Each assignment raises its
                // own change notification.
                taskToUpdate.Progress = (int)newTask.Progress;
                taskToUpdate.Cost = Math.Round(newTask.Cost);
                taskToUpdate.BankCost = Math.Round(newTask.BankCost);
                taskToUpdate.NumberOfRoutes = newTask.NumberOfRoutes;
                taskToUpdate.StatusCode = newTask.StatusCode.ToString();
                taskToUpdate.TotalDist = Math.Round(newTask.TotalDist);
                taskToUpdate.TotalTime = Math.Round(newTask.TotalTime);
            }

            foreach (var insertedItem in serverInsertedTaskList.ToList())
            {
                var ti = new ServerTaskInfo
                              {
                                  TaskId = insertedItem.Id,
                                  StatusCode = insertedItem.StatusCode.ToString(),
                                  Cost = Math.Round(insertedItem.Cost),
                                  BankCost = Math.Round(insertedItem.BankCost),
                                  NumberOfRoutes = insertedItem.NumberOfRoutes,
                                  TotalDist = Math.Round(insertedItem.TotalDist),
                                  TotalTime = Math.Round(insertedItem.TotalTime),
                                  Progress = (int)insertedItem.Progress,
                                  StatusInfo = insertedItem
                              };
                _ServerTasksList.Add(ti);
            }

            // Enabled only after the first update, so the grid cannot be clicked while it is still
            // empty from startup.
            dgvServerTasks.Enabled = true;
        }

		/// <summary>
		/// Poll loop, running on the background thread. The client is created on the UI thread
		/// through Invoke, and that same client is used for every poll. Because of the do/while,
		/// the first poll runs at once. After that, WaitOne(3000) returns false on timeout, which
		/// keeps the loop going, and true once StopMonitoringTrigger is set, which ends it.
		/// </summary>
		private void Monitoring()
		{
		    try
		    {
		        FEService.RWFleetEngineClient myClient = (FEService.RWFleetEngineClient)Invoke(new Func<FEService.RWFleetEngineClient>(GetNewFEServerClient));
		        do
		        {
		            FEService.StatusInfo[] serverTaskList = myClient.GetStatusAll();

		            // The join on task id gives pairs for tasks that are in both lists. The two
		            // Except calls give ids only in the grid (deleted) and ids only on the server
		            // (inserted). Example: grid {A,B} and server {B,C} give modified B, deleted A
		            // and inserted C.
		            var modifiedTasks = _ServerTasksList.Join(serverTaskList,
		                                            oldTask => oldTask.TaskId,
		                                            newTask => newTask.Id,
		                                            (oldTask, newTask) => new ModifiedTaskItem { Old = oldTask, New = newTask }).ToList();

                    var serverTaskIdList = _ServerTasksList.Select(i => i.TaskId).ToList();
		            var currentTaskIdList = serverTaskList.Select(i => i.Id).ToList();

		            List<string> serverDeletedTaskIdList = serverTaskIdList.Except(currentTaskIdList).ToList();
		            List<string> serverInsertedTaskIdList = currentTaskIdList.Except(serverTaskIdList).ToList();

		            // Turns the inserted ids back into their StatusInfo objects by matching on Id.
		            var insertedTasks = serverInsertedTaskIdList.Join(serverTaskList,
		                                                              taskId => taskId,
		                                                              newTask => newTask.Id,
		                                                              (taskId, newTask) => newTask).ToList();

		            // Rows are numbered from 1 in the list as it stands before this poll's
		            // deletions and insertions, so rows added below get their number on the next
		            // poll. They are set on the UI thread, since each change refreshes the bound grid.
		            Invoke((MethodInvoker)(() =>
		            {
		                int i = 1;
		                foreach (ServerTaskInfo t in _ServerTasksList)
		                {
		                    t.Index = i++;
		                }
		            }));
                    // Invoke is synchronous, so every grid change is finished before the loop
                    // waits and polls again.
                    Invoke(new Action<List<string>, List<ModifiedTaskItem>, List<FEService.StatusInfo>>(UpdateTaskGrid),
                           serverDeletedTaskIdList, modifiedTasks, insertedTasks);
		        } while (!StopMonitoringTrigger.WaitOne(3000));

		    }
		    catch (Exception)
		    {
		        // On any failure, unchecks the Monitor button with ChangingStatus set.
		        // cbMonitor_CheckedChanged then returns early, so the stop path does not run from
		        // inside this thread's own Invoke.
		        Invoke((MethodInvoker) (() =>
		                                {
		                                    try
		                                    {
		                                        ChangingStatus = true;
		                                        cbMonitor.Checked = false;
		                                    }
                                            finally
		                                    {
		                                        ChangingStatus = false;
		                                    }
		                                }));
		        // Rethrown, so RunWithExceptionHandling in StartMonitoring logs it in red.
		        throw;
		    }
            finally
            {
                // Signalled whether the loop ended normally or by an error, so the wait in
                // StopMonitoring ends either way.
                MonitorStoppedTrigger.Set();
            }
		}

        /// <summary>
        /// Set on the UI thread only while code itself changes cbMonitor.Checked, so the change
        /// handler ignores that change.
        /// </summary>
        private bool ChangingStatus;

		/// <summary>
		/// Runs any delegate through DynamicInvoke, which wraps the target's exceptions in
		/// TargetInvocationException. Unwrapping to InnerException lets the typed catches below
		/// match service faults, unreachable endpoints and timeouts. Every failure becomes a red
		/// log line and is not rethrown, so callers carry on as normal.
		/// </summary>
		void RunWithExceptionHandling(Delegate aMethod, params object[] aParams)
		{
			try
			{
                try
                {
                    aMethod.DynamicInvoke(aParams);
                }
                catch (System.Reflection.TargetInvocationException ex)
                {
                    throw ex.InnerException;
                }
			}
			catch (FaultException ex)
			{
				Log("FleetEngine error: " + ex.Message, Color.Red);
			}
			catch (EndpointNotFoundException)
			{
				Log("Connection error: Cannot connect to FleetEngine webservice", Color.Red);
			}
			catch (TimeoutException)
			{
				Log("Connection timeout: FleetEngine webservice didn't respond within required period", Color.Red);
			}
			catch (Exception ex)
			{
				Log("Error: " + ex.Message, Color.Red);
			}
		}

		/// <summary>
		/// Entry point of the monitor thread. Because errors are logged here, the thread never ends
		/// with an unhandled exception, which would end the process.
		/// </summary>
		private void StartMonitoring()
		{
		    try
		    {
		        RunWithExceptionHandling(new MethodInvoker(Monitoring));
		    }
		    finally
		    {
                MonitorStoppedTrigger.Set();
		    }
		}

		/// <summary>
		/// Each check creates fresh events and a new thread. Unchecking disables the grid and waits
		/// for the thread to stop.
		/// </summary>
		private void cbMonitor_CheckedChanged(object sender, EventArgs e)
		{
		    if(ChangingStatus)
		    {
		        return;
		    }
            // Treating the checkbox as a button, which will stay pushed in if monitoring is on
			if (cbMonitor.Checked)
			{
                MonitorStoppedTrigger = new AutoResetEvent(false);
                StopMonitoringTrigger = new AutoResetEvent(false);
                monitorThread = new Thread(StartMonitoring);
				monitorThread.Start();
			}
			else
			{
		        dgvServerTasks.Enabled = false;
		        StopMonitoring();
			}
		}

        /// <summary>
        /// Returns early if monitoring never started. If the thread already ended after an error,
        /// MonitorStoppedTrigger is still signalled, so the wait returns at once. monitorThread is
        /// cleared only after the thread has reported that it stopped.
        /// </summary>
        private void StopMonitoring()
        {
            if (StopMonitoringTrigger == null)
            {
                return;
            }
            if (monitorThread == null)
            {
                return;
            }
            StopMonitoringTrigger.Set();
            NonBlockingWaitOne(MonitorStoppedTrigger);
			monitorThread = null;
        }

        /// <summary>
        /// Waits in 500 ms slices and runs Application.DoEvents in between, so the UI thread keeps
        /// handling messages, including Invoke calls from the poll thread (Log, UpdateTaskGrid). A
        /// plain blocking wait would leave those calls unserved, and the thread could never reach
        /// its finally block.
        /// </summary>
        private void NonBlockingWaitOne(AutoResetEvent aEvent)
        {
            while (true)
            {
                if (aEvent.WaitOne(500))
                {
                    return;
                }

                Application.DoEvents();
            }
        }

        /// <summary>
        /// Ends the poll thread before the form closes. Because the wait pumps messages, the
        /// thread's last Invoke calls still run.
        /// </summary>
        private void frmMonitor_FormClosing(object sender, FormClosingEventArgs e)
        {
            StopMonitoring();
        }

		/// <summary>
		/// Reads the whole file into a string and deserializes it into FleetEngineInput with
		/// XmlResolver set to null, so external resources are not resolved. Then it sends the
		/// unchanged text to OptimizeStart. If the file does not deserialize or has no Parameters,
		/// the error is logged and nothing is sent.
		/// </summary>
		private void btnStartSpecific_Click(object sender, EventArgs e)
		{
            openFileDialog1.Title = "Please select input XML file for the task";

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                String fileName = openFileDialog1.FileName;
                FleetEngineInput problem = null;
                {
                    try
                        {
                            String inputXml = null;
                            using (var sr = new StreamReader(fileName))
                            {
                                inputXml = sr.ReadToEnd();
                            }
                            XmlTextReader xmlReader = new XmlTextReader(new StringReader(inputXml));
                            xmlReader.XmlResolver = null;
                            XmlSerializer xmlSerializer = new XmlSerializer(typeof(FleetEngineInput));

                            problem = (FleetEngineInput)xmlSerializer.Deserialize(xmlReader);
                            var t = problem.Parameters.MaxCalculationTime;

                            String taskId = null;
                            // Service errors are logged by the wrapper. If monitoring is on, the
                            // new task shows up in the grid on the next poll.
                            RunWithExceptionHandling(new MethodInvoker(() =>
                                                                           {
                                                                               FEService.RWFleetEngineClient myClient = GetNewFEServerClient();
                                                                               taskId = myClient.OptimizeStart(inputXml);
                                                                               myClient.Close();
                                                                           }));
                        }
                    catch (Exception ex)
                        {
                            Log(ex.Message, Color.Red);
                        }
                }
            }
		}
		
	    /// <summary>
	    /// Thread entry point that takes the packed parameters. It runs the polling overload under
	    /// the error handler and then aborts the client, whether or not the polling failed.
	    /// </summary>
	    private void StopWaiter(Object aParameters)
        {
            ThreadStartParameters parms = (ThreadStartParameters)aParameters;
            RunWithExceptionHandling(new Action<FEService.RWFleetEngineClient, String>(StopWaiter), parms.Client, parms.TaskId);
            parms.Client.Abort();
		}

		/// <summary>
		/// Checks the status once a second and logs each reply, until the task reports Stopped or
		/// Error. There is no time limit. It runs on a worker thread, so Log marshals each line to
		/// the UI.
		/// </summary>
		private void StopWaiter(FEService.RWFleetEngineClient aClient, String aTaskId)
		{
			while (true)
			{
				Log("Waiting for task " + aTaskId + " to stop");
				FEService.StatusInfo status = aClient.GetStatus(aTaskId);
				Log("Status: " + status.StatusCode);
				if (status.StatusCode == FEService.StatusCode.Stopped)
				{
					return;
				}
				if (status.StatusCode == FEService.StatusCode.Error)
				{
					return;
				}
				Thread.Sleep(1000);
			}
		}

		/// <summary>
		/// If OptimizeStop returns true, the client is closed at once. If it returns false, the
		/// client is handed to a separate thread that polls until the stop completes and then
		/// aborts the client. The UI thread does not wait for that thread.
		/// </summary>
		private void StopTask(String aTaskId)
		{
            FEService.RWFleetEngineClient myClient = GetNewFEServerClient();
			bool stopSuccessful; // Any problem?

            stopSuccessful = myClient.OptimizeStop(aTaskId);
			if (!stopSuccessful)
			{
				Thread waiterThread = new Thread(StopWaiter);
			    ThreadStartParameters parameters = new ThreadStartParameters{Client = myClient, TaskId = aTaskId};
                waiterThread.Start(parameters);
			}
			else
			{
				myClient.Close();
			}
		}

        private void btnStopSpecific_Click(object sender, EventArgs e)
        {
            // The Stop button reuses GetResult with true: it stops the selected task, then fetches
            // its result and offers to save it. This runs on the UI thread, so the service calls
            // block the UI until they return.
            RunWithExceptionHandling(new Action<bool>(GetResult), true);
        }

		/// <summary>
		/// rowIndex is -1 when the grid has no current cell, which shows a warning. A row that is
		/// not bound to a ServerTaskInfo is ignored.
		/// </summary>
		private void GetResult(bool aStoptask)
		{
			// get selected item
			int rowIndex = dgvServerTasks.CurrentCell == null ? -1 : dgvServerTasks.CurrentCell.RowIndex;
			if (rowIndex == -1)
			{
				MessageBox.Show("Please select a task", "Task not selected", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			DataGridViewRow row = dgvServerTasks.Rows[rowIndex];
			var ti = (row.DataBoundItem as ServerTaskInfo);
			if (ti == null)
				return;
			if (aStoptask)
			{
				StopTask(ti.StatusInfo.Id);
			}
            // The result is fetched right after StopTask returns, without waiting for any
            // stop-waiter thread.
            FEService.RWFleetEngineClient myClient = GetNewFEServerClient();
            string outXml = myClient.GetResult(ti.StatusInfo.Id);
            myClient.Close();

            saveFileDialog1.Title = "Please select path for output XML file";
            
            // The XML is written exactly as received. StreamWriter writes UTF-8 without a
            // byte-order mark. If the dialog is cancelled, the fetched result is discarded.
            if(saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                String fileName = saveFileDialog1.FileName;
                using (var sw = new StreamWriter(fileName))
                {
                    sw.Write(outXml);
                }
            }
		}

		private void btnGetResult_Click(object sender, EventArgs e)
		{
			// Same path as Stop, but it only fetches and saves the result, without stopping the
			// task.
			RunWithExceptionHandling(new Action<bool>(GetResult), false);
		}
    }
}
