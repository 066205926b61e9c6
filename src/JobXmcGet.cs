/*
 * Fetches fee data from a remote service and writes it to SQL Server through SQL statements
 * produced by the XMC_FEE_List result. Credentials come from the lowercase custname and custpsw
 * job settings and are posted as form fields; the password is masked in the debug line. When the
 * reply holds fees, every non-blank statement from SaveToOpTask_SQL runs in one transaction, so
 * they are stored together or not at all. Errors are logged and swallowed.
 */
using log4net;
using Newtonsoft.Json;
using Quartz;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace JobReqWebData
{
    /// <summary>
    /// 获取厦门口岸的数据
    /// </summary>
    public class JobXmcGet : IJob
    {
        private ILog log = LogManager.GetLogger(typeof(JobXmcGet));

        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                string connectString = context.JobDetail.JobDataMap.GetString("ConnectString");
                string custName = context.JobDetail.JobDataMap.GetString("custname");
                string password = context.JobDetail.JobDataMap.GetString("custpsw");
                string reqUrl = context.JobDetail.JobDataMap.GetString("ReqUrl");
                int timeout = Convert.ToInt32(context.JobDetail.JobDataMap.GetString("RequestTimeout"));
                
                Dictionary<string, string> reqParams = new Dictionary<string, string>();
                reqParams.Add("custname", custName);
                reqParams.Add("custpsw", password);

                // This string is only logged, with the password value replaced, for example
                // custname=abc&custpsw=******. The unmasked dictionary is what gets posted.
                string reqParamsStr = string.Empty;
                foreach (var item in reqParams)
                {
                    if (reqParamsStr.Length>0)
                    {
                        reqParamsStr += "&";
                    }
                    reqParamsStr += $"{item.Key}={(item.Key == "custpsw" ? "******" : item.Value)}";
                }
                log.Debug($"请求数据：{reqParamsStr}");
                string returnJson = WebRequestHelper.DoPost(reqUrl, reqParams, timeout * 1000);
                log.Debug($"数据返回：{returnJson}");
                XMC_FEE_List xmcData = JsonConvert.DeserializeObject<XMC_FEE_List>(returnJson);
                // The connection string is set on the result before SaveToOpTask_SQL is called.
                xmcData.connStr = connectString;
                // A null reply or a null Fees list throws here and ends in the catch. Zero fees
                // skips the database entirely.
                if (xmcData.Fees.Count > 0)
                {
                    List<string> sql_list = xmcData.SaveToOpTask_SQL();
                    using (SqlConnection conn = new SqlConnection(connectString))
                    {
                        conn.Open();
                        using (SqlTransaction trans = conn.BeginTransaction())
                        {
                            foreach (string sql in sql_list)
                            {
                                // Blank entries in the statement list are skipped rather than sent
                                // to the server.
                                if (!string.IsNullOrWhiteSpace(sql))
                                {
                                    SqlCommand cmd = new SqlCommand(sql, conn, trans);
                                    cmd.ExecuteNonQuery();
                                }
                            }
                            // Reached only if every statement succeeded; otherwise disposing the
                            // transaction rolls back the whole batch.
                            trans.Commit();
                        }
                        conn.Close();
                    }
                }

            }
            catch (Exception ex)
            {
                // The message is logged at debug level as well as at error level.
                log.Debug($"catch：{ex.Message}");
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }
        }
    }
}
