/*
 * Reads pending rows with a configured SQL query, turns them into a JSON array, and posts it with
 * the customer credentials as a JSON body to a remote service. Before posting, the exact body is
 * saved to requestjson.cfg beside the application. The reply is parsed only for its status field,
 * which is logged. An empty query result ends the run without writing the file or posting, and any
 * exception is logged and swallowed.
 */
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quartz;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace JobReqWebData
{
    /// <summary>
    /// 发送数据到数据库
    /// </summary>
    public class JobSendATDRequest : IJob
    {
        private ILog log = LogManager.GetLogger(typeof(JobSendATDRequest));
        private const string CfgFileName = "requestjson.cfg";
        /// <summary>
        /// Resolved once per process from the application's base directory, not from the current
        /// working directory.
        /// </summary>
        private static string CfgFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CfgFileName);

        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                string connectString = context.JobDetail.JobDataMap.GetString("ConnectString");
                string querySql = context.JobDetail.JobDataMap.GetString("QuerySql");
                string reqUrl = context.JobDetail.JobDataMap.GetString("ReqUrl");
                string custName = context.JobDetail.JobDataMap.GetString("Customer");
                string password = context.JobDetail.JobDataMap.GetString("Password");

                // RequestTimeout is a string setting. A null value converts to 0, and non-numeric
                // text throws into the catch.
                int timeout = Convert.ToInt32(context.JobDetail.JobDataMap.GetString("RequestTimeout"));
                log.Debug($"连接字符串：{connectString}");
                log.Debug($"查询SQL：{querySql}");
                log.Debug($"请求URL：{reqUrl}");
                log.Debug($"用户：{custName}");
                log.Debug($"请求超时：{timeout}");
                // SqlDataAdapter.Fill opens this closed connection itself and closes it again
                // after filling, so no explicit Open is needed.
                SqlConnection conn = new SqlConnection(connectString);
                SqlDataAdapter dataAdapter = new SqlDataAdapter(querySql, conn);
                DataTable dt = new System.Data.DataTable();
                dataAdapter.Fill(dt);
                if (dt.Rows.Count == 0)
                {
                    log.Debug($"没有要发送的数据！");
                    return;
                }
                // DataTableToJsonHelper turns each DataTable row into one array element, and the
                // array becomes the bslist value.
                JArray jsonArr = DataTableToJsonHelper.ConvertToJson(dt);
                log.Debug($"jsonStr：{jsonArr.ToString(Newtonsoft.Json.Formatting.None)}");
                JObject reqObj = new JObject();
                reqObj.Add("custname", new JValue(custName));
                // Key names differ between jobs: this one sends the password as custpsw, while
                // JobSendRequest and JobSendAccount send psw.
                reqObj.Add("custpsw", new JValue(password));
                reqObj.Add("bslist", jsonArr);
                // The full request, including the password that JobGetATDData posts again, is written
                // to requestjson.cfg in the application folder before sending; the file is made
                // readable by the service's own user only before the password goes in. It overwrites
                // the file each run, so it always holds the last payload even if the post then fails.
                if (!OperatingSystem.IsWindows())
                {
                    // File.Create makes an empty file or truncates an existing one. Dispose
                    // releases its handle so that SetUnixFileMode and the following WriteAllText
                    // can open it.
                    File.Create(CfgFilePath).Dispose();
                    File.SetUnixFileMode(CfgFilePath, UnixFileMode.UserRead | UnixFileMode.UserWrite);
                }
                File.WriteAllText(CfgFilePath, reqObj.ToString(Newtonsoft.Json.Formatting.None));
                string returnJson = WebRequestHelper.DoPost(reqUrl, reqObj.ToString(Newtonsoft.Json.Formatting.None), timeout * 1000);
                log.Debug($"数据返回：{returnJson}");
                // Only status is read from the reply and other fields are ignored. The value is
                // logged but not acted on.
                var res = JsonConvert.DeserializeAnonymousType(returnJson, new { status = "" });
                log.Debug($"爬取服务返回：(Code:{res.status})");
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }

        }

    }
}
