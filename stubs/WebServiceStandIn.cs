// Stand-in for the remote web services (the data service, the port's fee service and the
// ETA/ATD service), not the real ones: it answers POSTs on loopback, checks the posted
// credentials against one account, keeps each body that carries "bslist" as
// <path>.posted.json in its data folder, and answers a path with the data folder's
// <path>.json when there is one.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace StandIns
{
    public class WebServiceStandIn
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string customer;
        private readonly string password;
        private readonly string dataFolder;

        public int Port { get; }

        public WebServiceStandIn(int port, string customer, string password, string dataFolder)
        {
            Port = port;
            this.customer = customer;
            this.password = password;
            this.dataFolder = dataFolder;
            Directory.CreateDirectory(dataFolder);
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Task.Run(Listen);
        }

        private async Task Listen()
        {
            while (true)
            {
                HttpListenerContext context = await listener.GetContextAsync();
                string answer;
                try
                {
                    answer = Answer(context.Request);
                }
                catch (Exception ex)
                {
                    answer = Status("0", ex.Message);
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private string Answer(HttpListenerRequest request)
        {
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            string name = request.Url.AbsolutePath.Trim('/').Replace('/', '_');
            if (request.HttpMethod != "POST")
            {
                return Status("0", "只接受POST请求");
            }
            NameValueCollection fields = new NameValueCollection();
            string bslist = null;
            if ((request.ContentType ?? string.Empty).StartsWith("application/x-www-form-urlencoded"))
            {
                fields = HttpUtility.ParseQueryString(body);
            }
            else
            {
                using (JsonDocument json = JsonDocument.Parse(body))
                {
                    foreach (JsonProperty property in json.RootElement.EnumerateObject())
                    {
                        fields[property.Name] = property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : property.Value.GetRawText();
                    }
                }
                bslist = fields["bslist"];
            }
            if (fields["custname"] != customer || (fields["psw"] ?? fields["custpsw"]) != password)
            {
                Console.WriteLine($"POST {request.Url.AbsolutePath}: 用户名或密码错误 ({fields["custname"]})");
                return Status("0", "用户名或密码错误");
            }
            string kept = "无bslist";
            if (bslist != null)
            {
                kept = name + ".posted.json";
                File.WriteAllText(Path.Combine(dataFolder, kept), body);
            }
            Console.WriteLine($"POST {request.Url.AbsolutePath}: {fields["custname"]}, {kept}");
            string dataFile = Path.Combine(dataFolder, name + ".json");
            return File.Exists(dataFile) ? File.ReadAllText(dataFile) : Status("1", "已保存 " + kept);
        }

        private static string Status(string status, string message)
        {
            return JsonSerializer.Serialize(new { message, status }, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }
}
