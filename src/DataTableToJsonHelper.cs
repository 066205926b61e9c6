/*
 * Walks a DataTable row by row and, within each row, column by column, so each JObject gets its
 * properties in column order; cells other than DBNull are converted by JToken.FromObject.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Data;

namespace JobReqWebData
{
    /// <summary>
    /// DataTable转JSON
    /// </summary>
    public static class DataTableToJsonHelper
    {
        /// <summary>
        /// 每行一个JSON对象，列名为属性名，DBNull为null
        /// </summary>
        public static JArray ConvertToJson(DataTable dt)
        {
            JArray jsonArr = new JArray();
            // An empty table gives an empty array.
            foreach (DataRow row in dt.Rows)
            {
                JObject obj = new JObject();
                foreach (DataColumn col in dt.Columns)
                {
                    obj.Add(col.ColumnName, row[col] == DBNull.Value ? JValue.CreateNull() : JToken.FromObject(row[col]));
                }
                jsonArr.Add(obj);
            }
            return jsonArr;
        }
    }
}
