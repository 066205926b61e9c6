/*
 * Loads the unmodified quartz_jobs.xml through Program.LoadScheduler and checks that it holds
 * exactly eight jobs. Each job must be bound to the class of the same name, carry every data-map
 * key it reads, and have a single trigger.
 */
using Quartz;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace JobReqWebData.Tests
{
    public class StartTests
    {
        [Fact]
        public async Task TheRealJobsFileSchedulesAllEightJobsWithEveryKeyTheyRead()
        {
            // JobSendAccount is the only job here without ConnectString, and the two Xmc jobs list
            // custname and custpsw where the others list Customer and Password.
            Dictionary<string, string[]> keys = new Dictionary<string, string[]>
            {
                ["JobGetData"] = new[] { "ConnectString", "ReqUrl", "Customer", "Password", "RequestTimeout" },
                ["JobGetCarrierData"] = new[] { "ConnectString", "ReqUrl", "Customer", "Password", "RequestTimeout" },
                ["JobSendATDRequest"] = new[] { "ConnectString", "QuerySql", "ReqUrl", "Customer", "Password", "RequestTimeout" },
                ["JobGetATDData"] = new[] { "ConnectString", "ReqUrl", "UpdateSql", "RequestTimeout" },
                ["JobSendAccount"] = new[] { "ReqUrl", "Customer", "Password", "AccountJson", "RequestTimeout" },
                ["JobSendRequest"] = new[] { "ConnectString", "QuerySql", "ReqUrl", "Customer", "Password", "RequestTimeout" },
                ["JobXmcSend"] = new[] { "ConnectString", "QuerySql", "ReqUrl", "custname", "custpsw", "RequestTimeout" },
                ["JobXmcGet"] = new[] { "ConnectString", "custname", "custpsw", "ReqUrl", "RequestTimeout" },
            };
            IScheduler scheduler = await Program.LoadScheduler(Path.Combine(AppContext.BaseDirectory, "quartz_jobs.xml"));
            try
            {
                // Counting over any group means an extra job anywhere in the file fails here even
                // when the dictionary leaves it out.
                Assert.Equal(8, (await scheduler.GetJobKeys(Quartz.Impl.Matchers.GroupMatcher<JobKey>.AnyGroup())).Count);
                foreach (KeyValuePair<string, string[]> job in keys)
                {
                    JobKey key = new JobKey(job.Key, "JobReqWebData");
                    IJobDetail detail = await scheduler.GetJobDetail(key);
                    Assert.Equal("JobReqWebData." + job.Key, detail.JobType.FullName);
                    foreach (string name in job.Value)
                    {
                        // The message names the job and the key, so a failure shows which entry is
                        // empty.
                        Assert.False(string.IsNullOrEmpty(detail.JobDataMap.GetString(name)), $"{job.Key}: {name}");
                    }
                    Assert.Single(await scheduler.GetTriggersOfJob(key));
                }
            }
            finally
            {
                // Shutting down in finally keeps a failed assertion from leaving the scheduler
                // running.
                await scheduler.Shutdown();
            }
        }
    }
}
