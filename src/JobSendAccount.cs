/*
 * Posts an account list taken straight from the job's AccountJson setting, together with the
 * customer name and password, to a remote service. It then logs the message and status it returns.
 * No database is touched, and any exception is logged and swallowed.
 */
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quartz;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Threading.Tasks;

namespace JobReqWebData
{
    /// <summary>
    /// 发送账号数据库
    /// </summary>
    public class JobSendAccount : IJob
    {
        private ILog log = LogManager.GetLogger(typeof(JobSendAccount));

        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                string reqUrl = context.JobDetail.JobDataMap.GetString("ReqUrl");
                string custName = context.JobDetail.JobDataMap.GetString("Customer");
                string password = context.JobDetail.JobDataMap.GetString("Password");
                string accountJson = context.JobDetail.JobDataMap.GetString("AccountJson");
                int timeout = Convert.ToInt32(context.JobDetail.JobDataMap.GetString("RequestTimeout"));
                log.Debug($"请求URL：{reqUrl}");
                log.Debug($"用户：{custName}");
                log.Debug($"请求超时：{timeout}");
                JObject reqObj = new JObject();
                reqObj.Add("custname", new JValue(custName));
                reqObj.Add("psw", new JValue(password));
                // JRaw embeds AccountJson verbatim without parsing it, so the setting must itself
                // be valid JSON. An array text such as [{"a":1}] appears unchanged as the bslist
                // value.
                reqObj.Add("bslist", new JRaw(accountJson));
                // The body is sent as compact JSON, and the timeout setting is scaled by 1000
                // before the call.
                string returnJson = WebRequestHelper.DoPost(reqUrl, reqObj.ToString(Formatting.None), timeout * 1000);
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
