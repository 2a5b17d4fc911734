/*
 * Starts the server's WindowsService in-process and calls it through a WCF client at a fixed
 * loopback address, checking task start, status, result, stop, faults and the task limit. A second
 * test shows the main form, waits for it to report its address, and checks that its access count
 * rises with each client call. Tests that host the service share that port, so parallel runs are
 * disabled for the assembly.
 */
extern alias Server;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using Server::FleetEngineServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class ServerTests
    {
        public const string Address = "http://127.0.0.1:1024/IRWFleetEngine";

        public static IRWFleetEngine Client()
        {
            // No kept-alive connections, so no request goes to a host that an earlier test closed.
            var binding = new System.ServiceModel.Channels.CustomBinding(new BasicHttpBinding { MaxReceivedMessageSize = 10485760 });
            // KeepAliveEnabled is set on the HTTP transport element inside the CustomBinding,
            // which copies the BasicHttpBinding settings, including the 10 MB reply limit.
            binding.Elements.Find<System.ServiceModel.Channels.HttpTransportBindingElement>().KeepAliveEnabled = false;
            return new ChannelFactory<IRWFleetEngine>(binding, new EndpointAddress(Address)).CreateChannel();
        }

        /// <summary>Runs the service's OnStart and OnStop as the service host does.</summary>
        internal static void Service(WindowsService service, string call)
        {
            // OnStart and OnStop are protected, so they are found by reflection; OnStart gets an
            // empty argument array and OnStop gets none.
            typeof(WindowsService).GetMethod(call, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(service, call == "OnStart" ? new object[] { new string[0] } : null);
        }

        /// <summary>
        /// Runs client calls on a pool thread: under Mono a WCF call from a thread with the Windows
        /// Forms synchronization context now and then never completes.
        /// </summary>
        static T OffWindowThread<T>(Func<T> call) => System.Threading.Tasks.Task.Run(call).GetAwaiter().GetResult();

        /// <summary>
        /// The whole scenario runs on a pool thread, like the calls that OffWindowThread makes.
        /// </summary>
        [Fact]
        public void ServiceRunsTasksFromStartToResult() => System.Threading.Tasks.Task.Run(ServiceRuns).GetAwaiter().GetResult();

        static void ServiceRuns()
        {
            var service = new WindowsService();
            Service(service, "OnStart");
            try
            {
                var client = Client();
                string plan = File.ReadAllText(ConverterTests.Data("plan-input.xml"));
                string taskId = client.OptimizeStart(plan);
                Assert.Contains(client.GetStatusAll(), s => s.Id == taskId);
                StatusInfo status;
                var until = DateTime.Now.AddSeconds(20);
                // Polls every 200 ms for up to 20 seconds; on timeout the Progress check below
                // fails.
                while ((status = client.GetStatus(taskId)).StatusCode != StatusCode.CalculationsDoneResultFound && DateTime.Now < until)
                    Thread.Sleep(200);
                Assert.Equal(100, status.Progress);
                Assert.Equal(3, status.BankCost);                      // J1, J2 and S1 stay unassigned
                // GetResult returns XML text, which is deserialized into the output type to read
                // the unassigned jobs.
                var result = (FleetEngineOutput)new System.Xml.Serialization.XmlSerializer(typeof(FleetEngineOutput)).Deserialize(new StringReader(client.GetResult(taskId)));
                Assert.Equal(new[] { "J1", "J2", "S1" }, result.UnassignedJobs.Select(j => j.Id));
                // Stopping returns true for a known task, and the stopped task is not counted
                // against the limit tested below.
                Assert.True(client.OptimizeStop(taskId));

                var fault = Assert.Throws<FaultException<FleetEngineFault>>(() => client.OptimizeStart("<FleetEngineOutput />"));
                Assert.Contains("not a FleetEngineInput", fault.Detail.Message);
                // Assert.Throws matches the exact type, so unknown task ids are expected as a
                // plain FaultException, not the typed FleetEngineFault one.
                Assert.Throws<FaultException>(() => client.GetStatus("no-such-task"));
                Assert.Throws<FaultException>(() => client.GetResult("no-such-task"));
                // Settings.xml allows four running tasks.
                for (int i = 0; i < 4; i++)
                    client.OptimizeStart(plan);
                Assert.Contains("maximum number of tasks", Assert.Throws<FaultException<FleetEngineFault>>(() => client.OptimizeStart(plan)).Message);
            }
            finally
            {
                Service(service, "OnStop");
            }
            // After OnStop nothing listens at the address any more.
            Assert.Throws<EndpointNotFoundException>(() => Client().GetStatusAll());
        }

        [Fact]
        public void MainFormLoadsNetworksAndServes()
        {
            // The network progress window starts loading when it is activated, which takes a
            // window manager.
            using (var windowManager = System.Diagnostics.Process.Start("openbox"))
            {
                // Gives the window manager a second to start before the form is shown.
                Thread.Sleep(1000);
                try
                {
                    RunMainForm();
                }
                finally
                {
                    windowManager.Kill();
                }
            }
        }

        static void RunMainForm()
        {
            var form = new MainForm();
            form.Show();
            var address = FormTests.Find<Label>(form, "lblAddress");
            var count = FormTests.Find<Label>(form, "lblAccessCount");
            var until = DateTime.Now.AddSeconds(20);
            // Pumps messages for up to 20 seconds until the address label leaves its "-"
            // placeholder.
            while (address.Text == "-" && DateTime.Now < until)
                Application.DoEvents();
            Assert.Equal("http://localhost:1024/IRWFleetEngine", address.Text);
            for (until = DateTime.Now.AddSeconds(1.5); DateTime.Now < until; )
                Application.DoEvents();
            // The baseline count is read after 1.5 seconds of message pumping, and the two client
            // calls must raise it by exactly two.
            int before = int.Parse(count.Text);
            OffWindowThread(() => Client().GetStatusAll());
            OffWindowThread(() => Client().GetStatusAll());
            until = DateTime.Now.AddSeconds(5);
            while (int.Parse(count.Text) < before + 2 && DateTime.Now < until)
                Application.DoEvents();
            Assert.Equal(before + 2, int.Parse(count.Text));
            form.Close();
            // Closing the main form stops the service it hosts.
            Assert.Throws<EndpointNotFoundException>(() => OffWindowThread(() => Client().GetStatusAll()));
        }
    }
}
