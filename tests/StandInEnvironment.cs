/*
 * Gives each test its own temp folder, a database built from schema.sql and a web service on a
 * free loopback port. RunJob runs a single job from quartz_jobs.xml against them. It rewrites the
 * default addresses in the jobs file to these ports and loads the file through
 * Program.LoadScheduler. It then clears every job except the chosen one and blocks until a
 * listener sees it finish. Tests seed and read tables through Execute and Query and steer the web
 * side through files in DataFolder.
 */
using JobReqWebData;
using Newtonsoft.Json.Linq;
using Quartz;
using StandIns;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JobReqWebData.Tests
{
    /// <summary>
    /// Both stand-ins from stubs/ on free loopback ports, a fresh database from src/schema.sql,
    /// and the jobs run through a Quartz scheduler loaded by the program's own start code from
    /// quartz_jobs.xml, pointed at the stand-ins.
    /// </summary>
    public abstract class StandInEnvironment
    {
        /// <summary>
        /// A new Guid per instance keeps each test's database and data files apart, because xUnit
        /// builds a new class instance for every test.
        /// </summary>
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "jobreq-" + Guid.NewGuid().ToString("N"));
        protected readonly string DataFolder;
        private readonly SqlServerStandIn sql;
        private readonly WebServiceStandIn web;

        protected StandInEnvironment()
        {
            DataFolder = Path.Combine(Folder, "data");
            Directory.CreateDirectory(Folder);
            sql = new SqlServerStandIn(0, Path.Combine(Folder, "jobs.db"), Path.Combine(AppContext.BaseDirectory, "schema.sql"));
            // Binding to port 0 lets the OS pick a free loopback port. The port is read and
            // released before the web service starts on it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            web = new WebServiceStandIn(port, "demo", "demo123", DataFolder);
        }

        protected string ConnectString => $"Data Source=127.0.0.1,{sql.Port};Initial Catalog=jobs;User ID=sa;Password=standin";

        /// <summary>
        /// This file sits in the shared base directory rather than in Folder, so tests that touch
        /// it must not overlap. The assembly attribute turns parallel runs off.
        /// </summary>
        protected static string RequestJsonCfg => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "requestjson.cfg");

        /// <summary>Loads quartz_jobs.xml with the stand-ins' ports, keeps only the named job and runs it once.</summary>
        protected async Task RunJob(string name, Action<JobDataMap> change = null)
        {
            // Only these two exact address strings are rewritten, so the jobs file must spell them
            // this way for a run to reach the instances here.
            string xml = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "quartz_jobs.xml"))
                .Replace("127.0.0.1,1433", "127.0.0.1," + sql.Port)
                .Replace("127.0.0.1:8080", "127.0.0.1:" + web.Port);
            string jobsFile = Path.Combine(Folder, "quartz_jobs.xml");
            File.WriteAllText(jobsFile, xml);
            IScheduler scheduler = await Program.LoadScheduler(jobsFile);
            IJobDetail job = await scheduler.GetJobDetail(new JobKey(name, "JobReqWebData"));
            change?.Invoke(job.JobDataMap);
            // Clear removes every job and trigger. The detail fetched above is still in hand and
            // is scheduled again on its own with an immediate trigger, so no other job fires.
            await scheduler.Clear();
            Finished finished = new Finished();
            scheduler.ListenerManager.AddJobListener(finished);
            await scheduler.ScheduleJob(job, TriggerBuilder.Create().StartNow().Build());
            await scheduler.Start();
            // JobWasExecuted fires even when the job throws, so a failing job still ends the wait
            // and the test fails on its table checks. Only a run longer than 60 seconds fails
            // here.
            Assert.True(finished.Done.Wait(TimeSpan.FromSeconds(60)), name + " did not finish");
            // Passing true waits for running jobs, so nothing is still writing when the test reads
            // back.
            await scheduler.Shutdown(true);
        }

        protected void Execute(string statements)
        {
            using (SqlConnection conn = new SqlConnection(ConnectString))
            {
                conn.Open();
                new SqlCommand(statements, conn).ExecuteNonQuery();
            }
        }

        protected DataTable Query(string select)
        {
            DataTable table = new DataTable();
            new SqlDataAdapter(select, ConnectString).Fill(table);
            return table;
        }

        /// <summary>What the web stand-in answers on a path.</summary>
        protected void Answer(string path, object json)
        {
            File.WriteAllText(Path.Combine(DataFolder, path + ".json"), JToken.FromObject(json).ToString());
        }

        /// <summary>The last body with a bslist that the web stand-in received on a path, or null.</summary>
        protected JObject Posted(string path)
        {
            string file = Path.Combine(DataFolder, path + ".posted.json");
            return File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : null;
        }

        private class Finished : IJobListener
        {
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public string Name => "finished";
            public Task JobToBeExecuted(IJobExecutionContext context, CancellationToken cancellationToken = default) => Task.CompletedTask;
            public Task JobExecutionVetoed(IJobExecutionContext context, CancellationToken cancellationToken = default) => Task.CompletedTask;

            public Task JobWasExecuted(IJobExecutionContext context, JobExecutionException jobException, CancellationToken cancellationToken = default)
            {
                Done.Set();
                return Task.CompletedTask;
            }
        }
    }
}
