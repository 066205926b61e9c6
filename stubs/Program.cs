// Starts one of the stand-ins in stubs/ and runs until the process is stopped:
//   sql <database file> <port> [script file]...      the SQL Server stand-in
using System;
using System.Threading;

namespace StandIns
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length >= 2 && args[0] == "sql")
            {
                string[] scripts = args.Length > 3 ? args[3..] : new string[0];
                int port = args.Length > 2 ? int.Parse(args[2]) : 1433;
                SqlServerStandIn sql = new SqlServerStandIn(port, args[1], scripts);
                Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{sql.Port}, database {args[1]}");
            }
            else
            {
                Console.Error.WriteLine("usage: sql <database file> [port] [script file]...");
                return 2;
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
