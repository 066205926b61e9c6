// Starts one of the stand-ins in stubs/ and runs until the process is stopped:
//   sql <database file> [port] [script file]...      the SQL Server stand-in (port 1433 unless given)
//   web <data folder> <customer> <password> [port]   the remote web services stand-in (port 8080 unless given)
using System;
using System.Linq;
using System.Threading;

namespace StandIns
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            bool portGiven = args.Length > 2 && int.TryParse(args[2], out _);
            if (args.Length >= 2 && args[0] == "sql")
            {
                SqlServerStandIn sql = new SqlServerStandIn(portGiven ? int.Parse(args[2]) : 1433, args[1], args.Skip(portGiven ? 3 : 2).ToArray());
                Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{sql.Port}, database {args[1]}");
            }
            else if (args.Length >= 4 && args[0] == "web")
            {
                WebServiceStandIn web = new WebServiceStandIn(args.Length > 4 ? int.Parse(args[4]) : 8080, args[2], args[3], args[1]);
                Console.WriteLine($"Web services stand-in listening on 127.0.0.1:{web.Port}, data folder {args[1]}");
            }
            else
            {
                Console.Error.WriteLine("usage: sql <database file> [port] [script file]... | web <data folder> <customer> <password> [port]");
                return 2;
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
