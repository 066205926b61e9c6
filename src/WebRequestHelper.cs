/*
 * Sends an HTTP POST synchronously and returns the response body as a string. The two public
 * overloads wrap either form fields or a JSON string into HttpContent and hand it to one private
 * sender, which blocks on the async calls.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace JobReqWebData
{
    /// <summary>
    /// 发送HTTP POST请求
    /// </summary>
    public static class WebRequestHelper
    {
        /// <summary>
        /// 以表单(application/x-www-form-urlencoded)方式提交，返回响应文本；timeout为毫秒
        /// </summary>
        public static string DoPost(string url, Dictionary<string, string> para, int timeout)
        {
            return DoPost(url, new FormUrlEncodedContent(para), timeout);
        }

        /// <summary>
        /// 以JSON(application/json)方式提交，返回响应文本；timeout为毫秒
        /// </summary>
        public static string DoPost(string url, string json, int timeout)
        {
            return DoPost(url, new StringContent(json, Encoding.UTF8, "application/json"), timeout);
        }

        /// <summary>
        /// 请求失败、超时或返回错误状态码时抛出异常
        /// </summary>
        private static string DoPost(string url, HttpContent content, int timeout)
        {
            using (HttpClient client = new HttpClient())
            using (content)
            {
                // FromMilliseconds(-1) is the infinite timeout, while 0 or any other negative
                // value makes the setter throw ArgumentOutOfRangeException.
                client.Timeout = TimeSpan.FromMilliseconds(timeout);
                using (HttpResponseMessage response = client.PostAsync(url, content).GetAwaiter().GetResult())
                {
                    // A non-success status throws HttpRequestException before the body is read.
                    response.EnsureSuccessStatusCode();
                    return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                }
            }
        }
    }
}
