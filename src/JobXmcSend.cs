/*
 * Sends rows chosen by a configured query to a remote service. The JSON body holds custname,
 * custpsw and the rows as bslist, and the job logs the message and status returned. Like
 * JobXmcGet, it reads the lowercase custname and custpsw job keys. No rows means no request, and
 * any exception is logged and swallowed.
 */
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quartz;
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace JobReqWebData
{
    /// <summary>
    /// 发送数据到厦门口岸
    /// </summary>
    public class JobXmcSend : IJob
    {
        private ILog log = LogManager.GetLogger(typeof(JobXmcSend));

        public async Task Execute(IJobExecutionContext context)
        {
            // Logged before the try, so it appears even when reading the settings fails.
            log.Debug($"Execute开始");
            try
            {
                string connectString = context.JobDetail.JobDataMap.GetString("ConnectString");
                string querySql = context.JobDetail.JobDataMap.GetString("QuerySql");
                string reqUrl = context.JobDetail.JobDataMap.GetString("ReqUrl");
                string custName = context.JobDetail.JobDataMap.GetString("custname");
                string password = context.JobDetail.JobDataMap.GetString("custpsw");
                int timeout = Convert.ToInt32(context.JobDetail.JobDataMap.GetString("RequestTimeout"));
                //连接SqlServer
                SqlConnection conn = new SqlConnection(connectString);
                SqlDataAdapter dataAdapter = new SqlDataAdapter(querySql, conn);
                DataTable dt = new System.Data.DataTable();
                // Fill opens and closes the connection itself; nothing here opens it.
                dataAdapter.Fill(dt);
                if (dt.Rows.Count == 0)
                {
                    log.Debug($"没有要发送的数据！");
                    return;
                }
                JArray jsonArr = DataTableToJsonHelper.ConvertToJson(dt);
                JObject reqObj = new JObject();
                reqObj.Add("custname", new JValue(custName));
                reqObj.Add("custpsw", new JValue(password));
                reqObj.Add("bslist", jsonArr);
                // The body is serialized once and that string is what gets posted.
                string json = reqObj.ToString(Newtonsoft.Json.Formatting.None);
                // Only the bslist array is logged, not the full body that carries the credentials.
                log.Debug($"发送包：{jsonArr.ToString(Newtonsoft.Json.Formatting.None)}");
                // RequestTimeout is scaled by 1000 here, so a setting of 20 is passed as 20000.
                string returnJson = WebRequestHelper.DoPost(reqUrl, json, timeout * 1000);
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
