/*
 * Quartz job that posts a customer name and password as form fields to a URL from the job's data
 * map and parses the JSON reply. In one SQL Server transaction, it replaces each returned carrier
 * record in a table named after its type. ExecuteCommand builds a delete-then-insert batch by
 * reflecting over the record's public properties. Every row of a run is stamped with the same
 * download time. Errors are logged and not rethrown.
 */
using Newtonsoft.Json;
using Quartz;
using Quartz.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace JobReqWebData
{
    public class JobGetCarrierData : IJob
    {
        private log4net.ILog log = log4net.LogManager.GetLogger(typeof(JobGetCarrierData));

        public JobGetCarrierData()
        {
        }

        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                string ConnectString = context.JobDetail.JobDataMap.GetString("ConnectString");
                string ReqUrl = context.JobDetail.JobDataMap.GetString("ReqUrl");
                string Customer = context.JobDetail.JobDataMap.GetString("Customer");
                string Password = context.JobDetail.JobDataMap.GetString("Password");
                int RequestTimeout = Convert.ToInt32(context.JobDetail.JobDataMap.GetString("RequestTimeout"));
                log.Debug("连接字符串：" + ConnectString);
                log.Debug("请求URL：" + ReqUrl);
                log.Debug("用户：" + Customer);
                log.Debug("密码：******");
                log.Debug(string.Format("请求超时：{0}", RequestTimeout));
                Dictionary<string, string> para = new Dictionary<string, string>();
                para.Add("custname", Customer);
                para.Add("psw", Password);
                log.Debug(string.Format("准备请求数据：{0}", para.Count));
                // The timeout setting is in seconds and is multiplied by 1000 here, so 30 is
                // passed as 30000.
                string ret = WebRequestHelper.DoPost(ReqUrl, para, RequestTimeout * 1000);
                log.Debug("数据返回：" + ret);
                JsonYZResponse jr = JsonConvert.DeserializeObject<JsonYZResponse>(ret);
                using (SqlConnection connection = new SqlConnection(ConnectString))
                {
                    connection.Open();
                    //使用事物执行多条SQL请添加 BeginTransaction SqlTransaction 对象
                    using (SqlTransaction sqlTransaction = connection.BeginTransaction())
                    {
                        // The time is taken once, before the loop, so all rows of this run share
                        // one stamp at second resolution, which the delete in ExecuteCommand also
                        // matches on.
                        string downloadTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        foreach (YZCarrierData item in jr.YZ)
                        {
                            // item.GetType() is the runtime type, so the table name follows the
                            // concrete record class; a null reply or YZ list throws here and is
                            // logged by the catch.
                            SqlCommand sqlcmd = new SqlCommand(ExecuteCommand(item.GetType(), item, item.MBLNO, item.XiangHao, downloadTime), connection, sqlTransaction);
                            sqlcmd.ExecuteNonQuery();
                        }
                        // Commit runs only after every batch succeeds; an exception leaves the
                        // using block, and the disposed transaction rolls back.
                        sqlTransaction.Commit();
                    }
                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }
        }

        private string ExecuteCommand(Type itemType, object item, string mblno, string Xianghao, string downloadTime, string mblnoColName = "MBLNO", string XiangHaoColName = "XiangHao", string DongTaiShiJianColName = "DongTaiShiJian")
        {
            // Key values have single quotes stripped, not doubled, and null becomes '', so "A'1"
            // matches 'A1'. Because the filter includes this run's downloadtime, a repeated
            // MBLNO/XiangHao pair within one reply keeps only the last item.
            string deletestr = "delete " + itemType.Name + " where " + mblnoColName + "='" + (mblno ?? string.Empty).Replace("'", "") + "' and " + XiangHaoColName + "='" + (Xianghao ?? string.Empty).Replace("'", "") + "' and downloadtime='" + downloadTime + "' ";
            string colstr = string.Empty;
            string valuestr = string.Empty;
            // Every public property becomes a column of the same name, in the order GetProperties
            // returns them, so the record class has to match the table's columns.
            PropertyInfo[] props = itemType.GetProperties();
            foreach (PropertyInfo prop in props)
            {
                if (colstr.Length > 0)
                {
                    colstr += ",";
                    valuestr += ",";
                }
                colstr += prop.Name;
                // Convert.ToString turns null into an empty string and numbers or dates into
                // current-culture text; quotes are removed, and each value is written as a quoted
                // literal, so 12 becomes '12'.
                valuestr = valuestr + "'" + Convert.ToString(prop.GetValue(item, null)).Replace("'", "") + "'";
            }
            colstr += ",downloadtime";
            valuestr = valuestr + ",'" + downloadTime + "'";
            // The delete and insert are concatenated into one batch, which the caller sends with a
            // single command.
            string insertstr = "insert into " + item.GetType().Name + "(" + colstr + ") values(" + valuestr + ");";
            return deletestr + insertstr;
        }
    }

}
