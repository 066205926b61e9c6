/*
 * Runs as a long-lived service. log4net is configured from log4net.config in the base directory,
 * and a Quartz scheduler is loaded from quartz_jobs.xml beside it and then started. Main then
 * awaits a TaskCompletionSource that only the SIGINT or SIGTERM handler completes. After that the
 * scheduler is shut down, and the signal registrations are disposed as Main returns.
 */
using log4net;
using log4net.Config;
using Quartz;
using Quartz.Impl;
using Quartz.Simpl;
using Quartz.Xml;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace JobReqWebData
{
    /// <summary>
    /// 服务入口：按quartz_jobs.xml调度全部任务，直到Ctrl+C或SIGTERM
    /// </summary>
    public class Program
    {
        private static ILog log = LogManager.GetLogger(typeof(Program));

        public static async Task Main(string[] args)
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            XmlConfigurator.Configure(LogManager.GetRepository(Assembly.GetEntryAssembly()), new FileInfo(Path.Combine(baseDir, "log4net.config")));
            TaskCompletionSource<bool> stop = new TaskCompletionSource<bool>();
            Action<PosixSignalContext> onSignal = ctx =>
            {
                // Cancelling keeps the runtime from ending the process at once, so the awaited
                // shutdown below still runs; TrySetResult tolerates a second signal.
                ctx.Cancel = true;
                stop.TrySetResult(true);
            };
            using (PosixSignalRegistration.Create(PosixSignal.SIGINT, onSignal))
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, onSignal))
            {
                IScheduler scheduler = await LoadScheduler(Path.Combine(baseDir, "quartz_jobs.xml"));
                await scheduler.Start();
                log.Info("服务已启动");
                await stop.Task;
                log.Info("服务停止中");
                // true makes Shutdown wait for running jobs to finish.
                await scheduler.Shutdown(true);
                log.Info("服务已停止");
            }
        }

        /// <summary>
        /// 创建调度器并加载任务配置文件，未启动
        /// </summary>
        public static async Task<IScheduler> LoadScheduler(string jobsFile)
        {
            IScheduler scheduler = await new StdSchedulerFactory().GetScheduler();
            XMLSchedulingDataProcessor processor = new XMLSchedulingDataProcessor(new SimpleTypeLoadHelper());
            await processor.ProcessFileAndScheduleJobs(jobsFile, scheduler);
            return scheduler;
        }
    }
}
