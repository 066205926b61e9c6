/*
 * Quartz job that posts a JSON request, read from a config file beside the executable, to a URL
 * taken from the job's data map. When the reply's status is "1", it runs one update per returned
 * record inside a single SQL Server transaction. The connection string, URL, update template and
 * timeout in seconds all come from the JobDataMap. For each record, the template's bracketed
 * placeholders are filled with values passed through SqlEscape. Failures inside the try are
 * logged, not rethrown.
 */
using Newtonsoft.Json;
using Quartz;
using Quartz.Util;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace JobReqWebData
{
    public class JobGetATDData : IJob
    {
        private log4net.ILog log = log4net.LogManager.GetLogger(typeof(JobGetATDData));
        /// <summary>
        /// CfgFileName is a const, so it already has its value when this static path is built; the
        /// file is read fresh on every run, so edits apply to the next firing.
        /// </summary>
        private static string CfgFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CfgFileName);
        private const string CfgFileName = "requestjson.cfg";

        public JobGetATDData()
        {
        }

        public async Task Execute(IJobExecutionContext context)
        {
            // The read sits outside the try, so an error reading the file reaches the scheduler
            // instead of being logged below; an empty file ends the run quietly.
            string jsonRequestContext = File.ReadAllText(CfgFilePath);
            if (string.IsNullOrEmpty(jsonRequestContext))
            {
                return;
            }
            try
            {
                string ConnectString = context.JobDetail.JobDataMap.GetString("ConnectString");
                string ReqUrl = context.JobDetail.JobDataMap.GetString("ReqUrl");
                string UpdateSql = context.JobDetail.JobDataMap.GetString("UpdateSql");
                // RequestTimeout is in seconds and is multiplied by 1000 at the call, so 30 is
                // passed as 30000; a missing value converts to 0, and a non-numeric one throws and
                // is logged by the catch.
                int RequestTimeout = Convert.ToInt32(context.JobDetail.JobDataMap.GetString("RequestTimeout"));

                log.Debug("连接字符串：" + ConnectString);
                log.Debug("请求URL：" + ReqUrl);
                // 密码不写入日志
                log.Debug("请求JSON：" + Regex.Replace(jsonRequestContext, @"(""custpsw"":"")(?:[^""\\]|\\.)*", "$1******"));
                log.Debug(string.Format("请求超时：{0}", RequestTimeout));

                string ret = WebRequestHelper.DoPost(ReqUrl, jsonRequestContext, RequestTimeout * 1000);
                log.Debug("数据返回：" + ret);
                // The reply is parsed twice: first only for its status, and the full record list
                // is parsed only when status equals "1"; any other value skips the database.
                JsonStatusResponse jsonStatusResponse = JsonConvert.DeserializeObject<JsonStatusResponse>(ret);
                if (jsonStatusResponse.status == "1")
                {
                    JsonETAResponse jsonETAResponse = JsonConvert.DeserializeObject<JsonETAResponse>(ret);
                    using (SqlConnection connection = new SqlConnection(ConnectString))
                    {
                        connection.Open();
                        //使用事物执行多条SQL请添加 BeginTransaction SqlTransaction 对象
                        using (SqlTransaction sqlTransaction = connection.BeginTransaction())
                        {
                            // Each record gets its own copy of the template; string.Replace swaps
                            // every occurrence of a placeholder, and a null field removes the
                            // placeholder, leaving whatever quotes surround it in the template.
                            foreach (YZETAData atdData in jsonETAResponse.message)
                            {
                                //更新sql中参数替换
                                string updateSql = UpdateSql.Replace("[实际离港日期]", SqlEscape(atdData.SJLGSJ))
                                    .Replace("[实际离港日期]", SqlEscape(atdData.SJLGSJ))
                                    .Replace("[实际离港日期]", SqlEscape(atdData.SJLGSJ))
                                    .Replace("[实际离港日期]", SqlEscape(atdData.SJLGSJ))
                                    .Replace("[实际离港日期]", SqlEscape(atdData.SJLGSJ))
                                    .Replace("[预计到港日期]", SqlEscape(atdData.ETA))
                                    .Replace("[预计到港日期]", SqlEscape(atdData.ETA))
                                    .Replace("[预计到港日期]", SqlEscape(atdData.ETA))
                                    .Replace("[预计到港日期]", SqlEscape(atdData.ETA))
                                    .Replace("[预计到港日期]", SqlEscape(atdData.ETA))
                                    .Replace("[实际到港日期]", SqlEscape(atdData.SJDGSJ))
                                    .Replace("[实际到港日期]", SqlEscape(atdData.SJDGSJ))
                                    .Replace("[实际到港日期]", SqlEscape(atdData.SJDGSJ))
                                    .Replace("[实际到港日期]", SqlEscape(atdData.SJDGSJ))
                                    .Replace("[实际到港日期]", SqlEscape(atdData.SJDGSJ))
                                    .Replace("[预计开船日期]", SqlEscape(atdData.ETD))
                                    .Replace("[预计开船日期]", SqlEscape(atdData.ETD))
                                    .Replace("[预计开船日期]", SqlEscape(atdData.ETD))
                                    .Replace("[预计开船日期]", SqlEscape(atdData.ETD))
                                    .Replace("[预计开船日期]", SqlEscape(atdData.ETD))
                                    .Replace("[预计开船日期]", SqlEscape(atdData.ETD))
                                    .Replace("[船名]", SqlEscape(atdData.YWCM))
                                    .Replace("[航次]", SqlEscape(atdData.CKHC));


                                // Every command shares the transaction, so an exception on any row
                                // leaves the using block before Commit, and disposing the
                                // transaction rolls back all updates from this run.
                                SqlCommand sqlcmd = new SqlCommand(updateSql, connection, sqlTransaction);
                                sqlcmd.ExecuteNonQuery();
                            }
                            sqlTransaction.Commit();
                        }
                        connection.Close();
                    }
                }
                else
                {
                    log.Debug("返回数据为空");
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so the scheduler sees the run as finished
                // normally.
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Doubling single quotes keeps a value inside a quoted SQL literal, so O'Brien becomes
        /// O''Brien; null passes through unchanged.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }

}
