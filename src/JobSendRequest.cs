/*
 * Queries rows with the configured SQL, converts them into a JSON array, and posts it with the
 * customer name and password as one JSON body. It then logs the message and status from the reply.
 * It follows the same path as JobSendATDRequest but sends the password under psw and keeps no copy
 * of the body on disk. Errors are logged and swallowed.
 */
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quartz;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace JobReqWebData
{
    /// <summary>
    /// 发送数据库
    /// </summary>
    public class JobSendRequest : IJob
    {
        private ILog log = LogManager.GetLogger(typeof(JobSendRequest));

        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                string connectString = context.JobDetail.JobDataMap.GetString("ConnectString");
                string querySql = context.JobDetail.JobDataMap.GetString("QuerySql");
                string reqUrl = context.JobDetail.JobDataMap.GetString("ReqUrl");
                string custName = context.JobDetail.JobDataMap.GetString("Customer");
                string password = context.JobDetail.JobDataMap.GetString("Password");

                int timeout = Convert.ToInt32(context.JobDetail.JobDataMap.GetString("RequestTimeout"));
                log.Debug($"连接字符串：{connectString}");
                log.Debug($"查询SQL：{querySql}");
                log.Debug($"请求URL：{reqUrl}");
                log.Debug($"用户：{custName}");
                log.Debug($"请求超时：{timeout}");
                // The adapter's Fill opens and closes this connection on its own; it is never
                // opened explicitly.
                SqlConnection conn = new SqlConnection(connectString);
                SqlDataAdapter dataAdapter = new SqlDataAdapter(querySql, conn);
                DataTable dt = new System.Data.DataTable();
                dataAdapter.Fill(dt);
                // An empty result returns early, so the remote service is never called with an
                // empty bslist.
                if (dt.Rows.Count == 0)
                {
                    log.Debug($"没有要发送的数据！");
                    return;
                }
                JArray jsonArr = DataTableToJsonHelper.ConvertToJson(dt);
                log.Debug($"jsonStr：{jsonArr.ToString(Newtonsoft.Json.Formatting.None)}");
                JObject reqObj = new JObject();
                reqObj.Add("custname", new JValue(custName));
                reqObj.Add("psw", new JValue(password));
                reqObj.Add("bslist", jsonArr);
                // A reply that is not JSON makes deserialization throw into the catch. A JSON
                // reply lacking message or status leaves those values null, and they are logged as
                // empty.
                string returnJson = WebRequestHelper.DoPost(reqUrl, reqObj.ToString(Newtonsoft.Json.Formatting.None), timeout * 1000);
                var res = JsonConvert.DeserializeAnonymousType(returnJson, new { message = "", status = "" });
                log.Debug($"爬取服务返回：{res.message}(Code:{res.status})");
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }

        }

    }
}
