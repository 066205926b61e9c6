/*
 * Pulls a JSON bundle from a remote endpoint and mirrors it into SQL Server tables. Execute reads
 * connection and credential settings from the Quartz job data and posts the credentials as form
 * fields. It deserializes the reply into JsonResponse, then walks several of its lists inside one
 * transaction. For each item, ExecuteCommand builds a delete-then-insert batch: the table is the
 * item's class name and the columns are its property names, so the classes in JsonResponse.cs
 * define the target schema. Any failure is logged and swallowed.
 */
using log4net;
using Newtonsoft.Json;
using Quartz;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace JobReqWebData
{
    /// <summary>
    /// 获取数据并保存数据库
    /// </summary>
    public class JobGetData : IJob
    {
        private ILog log = LogManager.GetLogger(typeof(JobGetData));

        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                string connectString = context.JobDetail.JobDataMap.GetString("ConnectString");
                string reqUrl = context.JobDetail.JobDataMap.GetString("ReqUrl");
                string custName = context.JobDetail.JobDataMap.GetString("Customer");
                string password = context.JobDetail.JobDataMap.GetString("Password");
                // RequestTimeout is stored as a string. Convert.ToInt32 yields 0 for a null value
                // and throws FormatException for non-numeric text, which lands in the catch below.
                int timeout = Convert.ToInt32(context.JobDetail.JobDataMap.GetString("RequestTimeout"));
                log.Debug($"连接字符串：{connectString}");
                log.Debug($"请求URL：{reqUrl}");
                log.Debug($"用户：{custName}");
                log.Debug($"请求超时：{timeout}");
                // The password goes into the request parameters but is not among the values logged
                // above.
                Dictionary<string, string> reqParams = new Dictionary<string, string>();
                reqParams.Add("custname", custName);
                reqParams.Add("psw", password);
                log.Debug($"准备请求数据：{reqParams.Count}");
                // The timeout is scaled by 1000 before the call, so a configured 30 reaches DoPost
                // as 30000.
                string returnJson = WebRequestHelper.DoPost(reqUrl, reqParams, timeout * 1000);
                log.Debug($"数据返回：{returnJson}");
                // If the reply is empty or the literal null, rsp is null and the first loop
                // throws. The same happens if any list read below is absent from the JSON, because
                // Newtonsoft leaves missing properties null.
                JsonResponse rsp = JsonConvert.DeserializeObject<JsonResponse>(returnJson);
                using (SqlConnection conn = new SqlConnection(connectString))
                {
                    conn.Open();
                    // All deletes and inserts share this transaction. An exception in any loop
                    // skips Commit, and disposing the uncommitted transaction rolls everything
                    // back, so a run stores either the whole set of rows or none of them.
                    using (SqlTransaction trans = conn.BeginTransaction())
                    {
                        // Each item is keyed on its own column, which must exist in the table
                        // named after the item's class. Within one list, two items with the same
                        // key replace each other, because the second item's delete removes the row
                        // the first just inserted.
                        foreach (var item in rsp.XD)
                        {
                            SqlCommand cmd = ExecuteCommand(conn, trans, item.GetType(), item, item.XiangHao, "XiangHao");
                            cmd.ExecuteNonQuery();
                        }
                        // WL and SDITDS items omit keyColName, so ExecuteCommand's default MBLNO
                        // column is used.
                        foreach (var item in rsp.WL)
                        {
                            SqlCommand cmd = ExecuteCommand(conn, trans, item.GetType(), item, item.MBLNO);
                            cmd.ExecuteNonQuery();
                        }

                        // YGT itself must be non-null here. Each of its lists is handled the same
                        // way, keyed on TDH or XH.
                        foreach (var item in rsp.YGT.QdPortChuanBoJiHua)
                        {
                            SqlCommand cmd = ExecuteCommand(conn, trans, item.GetType(), item, item.TDH,"TDH");
                            cmd.ExecuteNonQuery();
                        }
                        foreach (var item in rsp.YGT.QdPortDanPiaoChuKouBGDFX)
                        {
                            SqlCommand cmd = ExecuteCommand(conn, trans, item.GetType(), item, item.TDH, "TDH");
                            cmd.ExecuteNonQuery();
                        }
                        foreach (var item in rsp.YGT.QdPortDanPiaoChuKouMTXX)
                        {
                            SqlCommand cmd = ExecuteCommand(conn, trans, item.GetType(), item, item.XH, "XH");
                            cmd.ExecuteNonQuery();
                        }
                        foreach (var item in rsp.YGT.QdPortDanPiaoChuKouYDBG)
                        {
                            SqlCommand cmd = ExecuteCommand(conn, trans, item.GetType(), item, item.XH, "XH");
                            cmd.ExecuteNonQuery();
                        }
                        foreach (var item in rsp.YGT.QdPortDanPiaoChuKouZZFX)
                        {
                            SqlCommand cmd = ExecuteCommand(conn, trans, item.GetType(), item, item.XH, "XH");
                            cmd.ExecuteNonQuery();
                        }

                        foreach (var item in rsp.SDITDS)
                        {
                            SqlCommand cmd = ExecuteCommand(conn, trans, item.GetType(), item, item.MBLNO);
                            cmd.ExecuteNonQuery();
                        }

                        // Reached only after every command in every loop succeeded.
                        trans.Commit();
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the returned task completes normally even
                // when the run failed.
                log.Error(ex.Message);
                log.Error(ex.StackTrace);
            }

        }

        /// <summary>
        /// Builds, but does not execute, one two-statement batch for a single item. The batch
        /// deletes every row in table itemType.Name whose keyColName equals keyValue, then inserts
        /// all the item's public properties. Callers pass item.GetType() as itemType, so both
        /// statements name the same table.
        /// </summary>
        private SqlCommand ExecuteCommand(SqlConnection conn, SqlTransaction trans, Type itemType, object item, string keyValue, string keyColName = "MBLNO")
        {
            SqlCommand cmd = new SqlCommand(string.Empty, conn, trans);
            string delete = $"delete {itemType.Name} where {keyColName}=@KeyValue;";
            // A null key is sent as an empty string, so it deletes rows whose key is '' rather
            // than rows whose key is NULL.
            cmd.Parameters.AddWithValue("@KeyValue", keyValue ?? string.Empty);
            string columns = string.Empty;
            string columnsValue = string.Empty;
            int index = 0;
            // Every public instance property becomes a column, in the order reflection returns
            // them. Parameters are numbered @p0, @p1 and so on in the same order;
            // PYChangZhanXiangHaoData's 21 properties give @p0 to @p20.
            foreach (PropertyInfo property in itemType.GetProperties())
            {
                if (columns.Length > 0)
                {
                    columns += ",";
                    columnsValue += ",";
                }
                columns += property.Name;
                string paramName = $"@p{index++}";
                columnsValue += paramName;
                // Convert.ToString turns null into an empty string and formats a DateTime with the
                // current culture, so every column receives text and never DB NULL.
                cmd.Parameters.AddWithValue(paramName, Convert.ToString(property.GetValue(item, null)));
            }
            string insert = $"insert into {item.GetType().Name}({columns}) values({columnsValue});";
            // For an XD item the batch reads: delete PYChangZhanXiangHaoData where
            // XiangHao=@KeyValue;insert into PYChangZhanXiangHaoData(GID,MBLNO,...)
            // values(@p0,@p1,...);
            cmd.CommandText = delete + insert;
            return cmd;
        }
    }
}
