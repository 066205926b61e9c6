// Stand-in for SQL Server, not the real server: it listens on loopback, speaks the part of
// TDS 7.4 that System.Data.SqlClient uses (pre-login without encryption, any login, SQL
// batches, sp_executesql with NVARCHAR parameters, result sets, row counts, errors and
// BEGIN/COMMIT/ROLLBACK), and hands every statement to SQLite in one database file, after
// rewriting the little T-SQL that the project's code sends and SQLite lacks.
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace StandIns
{
    public class SqlServerStandIn
    {
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly Regex Token = new Regex(@"'(?:[^']|'')*'|\[[^\]]*\]|""[^""]*""|--[^\n]*|\w+|\s+|.", RegexOptions.Singleline);
        private readonly TcpListener listener;
        private readonly string connectionString;
        private long lastTransaction;

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        /// <summary>Opens the database (running the scripts when the file is new) and starts listening; port 0 takes a free one.</summary>
        public SqlServerStandIn(int port, string databaseFile, params string[] scripts)
        {
            bool isNew = !File.Exists(databaseFile);
            connectionString = new SqliteConnectionStringBuilder { DataSource = databaseFile, Pooling = false }.ToString();
            if (isNew)
            {
                using (SqliteConnection db = OpenDatabase())
                {
                    foreach (string script in scripts)
                    {
                        using (SqliteCommand cmd = db.CreateCommand())
                        {
                            cmd.CommandText = Rewrite(File.ReadAllText(script));
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Task.Run(Accept);
        }

        private async Task Accept()
        {
            while (true)
            {
                TcpClient client = await listener.AcceptTcpClientAsync();
                Thread thread = new Thread(() => Serve(client)) { IsBackground = true };
                thread.Start();
            }
        }

        private SqliteConnection OpenDatabase()
        {
            SqliteConnection db = new SqliteConnection(connectionString);
            db.Open();
            // getdate() here returns the local time as text in yyyy-MM-dd HH:mm:ss.fff form, and
            // newid() returns an upper-case GUID string, whereas SQL Server's GETDATE returns a
            // datetime and NEWID a uniqueidentifier.
            db.CreateFunction("getdate", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), false);
            db.CreateFunction("newid", () => Guid.NewGuid().ToString().ToUpperInvariant(), false);
            Run(db, "PRAGMA journal_mode=WAL; PRAGMA busy_timeout=30000;");
            return db;
        }

        private static void Run(SqliteConnection db, string sql)
        {
            using (SqliteCommand cmd = db.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>One client connection: one SQLite connection, requests answered in turn until the client closes.</summary>
        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            using (SqliteConnection db = OpenDatabase())
            {
                int packetSize = 4096;
                long transaction = 0;
                try
                {
                    while (true)
                    {
                        byte[] body = ReadMessage(stream, out byte type, out byte status);
                        if (body == null)
                        {
                            break;
                        }
                        if ((status & 0x08) != 0 && transaction != 0)
                        {
                            Run(db, "ROLLBACK");
                            transaction = 0;
                        }
                        Reply reply = new Reply();
                        switch (type)
                        {
                            case 0x12:
                                reply.Write(new byte[] { 0x00, 0x00, 0x0B, 0x00, 0x06, 0x01, 0x00, 0x11, 0x00, 0x01, 0xFF, 0x10, 0x00, 0x00, 0x00, 0x00, 0x00, 0x02 });
                                break;
                            case 0x10:
                                // Only the packet size is taken from the login; the user name,
                                // password and requested database are never looked at, where SQL
                                // Server would verify the credentials and switch to that database.
                                packetSize = BitConverter.ToInt32(body, 8);
                                reply.Write((byte)0xAD);
                                reply.Write((ushort)(1 + 4 + 1 + 2 * "StandIn".Length + 4));
                                reply.Write(new byte[] { 0x01, 0x74, 0x00, 0x00, 0x04 });
                                reply.BVarChar("StandIn");
                                reply.Write(new byte[] { 0x10, 0x00, 0x00, 0x00 });
                                reply.EnvChange(7, Collation, new byte[0]);
                                reply.Done(0xFD, 0, 0, 0);
                                break;
                            case 0x01:
                                int headers = BitConverter.ToInt32(body, 0);
                                Execute(db, Encoding.Unicode.GetString(body, headers, body.Length - headers), new List<SqliteParameter>(), reply, false);
                                break;
                            case 0x03:
                                ExecuteRpc(db, body, reply);
                                break;
                            case 0x0E:
                                transaction = Transaction(db, body, transaction, reply);
                                break;
                            case 0x06:
                                reply.Done(0xFD, 0x20, 0, 0);
                                break;
                            default:
                                reply.Error($"不支持的TDS包类型 0x{type:X2}", 0xFD);
                                break;
                        }
                        reply.Send(stream, packetSize);
                    }
                }
                catch (IOException)
                {
                    // the client went away
                }
                if (transaction != 0)
                {
                    Run(db, "ROLLBACK");
                }
            }
        }

        private static byte[] ReadMessage(Stream stream, out byte type, out byte status)
        {
            MemoryStream body = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            status = 0;
            for (int packet = 0; ; packet++)
            {
                if (stream.ReadAtLeast(header, 8, false) < 8)
                {
                    return null;
                }
                if (packet == 0)
                {
                    type = header[0];
                    status = header[1];
                }
                byte[] data = new byte[(header[2] << 8 | header[3]) - 8];
                if (stream.ReadAtLeast(data, data.Length, false) < data.Length)
                {
                    return null;
                }
                body.Write(data, 0, data.Length);
                if ((header[1] & 0x01) != 0)
                {
                    return body.ToArray();
                }
            }
        }

        /// <summary>Transaction manager request: BEGIN (5), COMMIT (7), ROLLBACK (8); returns the id of the transaction open afterwards, 0 for none.</summary>
        private long Transaction(SqliteConnection db, byte[] body, long transaction, Reply reply)
        {
            ushort request = BitConverter.ToUInt16(body, BitConverter.ToInt32(body, 0));
            try
            {
                switch (request)
                {
                    case 5:
                        // BEGIN IMMEDIATE takes SQLite's write lock on the whole database file.
                        // While a transaction is open, writes from every other connection wait up
                        // to the 30-second busy timeout set in OpenDatabase and then fail, where
                        // SQL Server would lock only the rows or pages touched.
                        Run(db, "BEGIN IMMEDIATE");
                        long id = Interlocked.Increment(ref lastTransaction);
                        reply.EnvChange(8, BitConverter.GetBytes(id), new byte[0]);
                        reply.Done(0xFD, 0, 0, 0);
                        return id;
                    case 7:
                    case 8:
                        if (transaction != 0)
                        {
                            Run(db, request == 7 ? "COMMIT" : "ROLLBACK");
                        }
                        reply.EnvChange((byte)(request == 7 ? 9 : 10), new byte[0], BitConverter.GetBytes(transaction));
                        reply.Done(0xFD, 0, 0, 0);
                        return 0;
                    default:
                        reply.Error($"不支持的事务请求 {request}", 0xFD);
                        return transaction;
                }
            }
            catch (Exception ex)
            {
                reply.Error(ex.Message, 0xFD);
                return request == 8 ? 0 : transaction;
            }
        }

        /// <summary>sp_executesql: the statement, its declaration list, then the named NVARCHAR/NTEXT parameters.</summary>
        private void ExecuteRpc(SqliteConnection db, byte[] body, Reply reply)
        {
            List<SqliteParameter> parameters = new List<SqliteParameter>();
            try
            {
                int pos = BitConverter.ToInt32(body, 0);
                if (BitConverter.ToUInt16(body, pos) != 0xFFFF || BitConverter.ToUInt16(body, pos + 2) != 10)
                {
                    throw new NotSupportedException("只支持sp_executesql");
                }
                pos += 6;
                while (pos < body.Length)
                {
                    string name = Encoding.Unicode.GetString(body, pos + 1, body[pos] * 2);
                    pos += 1 + body[pos] * 2 + 1;
                    byte type = body[pos++];
                    string value;
                    if (type == 0xE7 && BitConverter.ToUInt16(body, pos) == 0xFFFF)
                    {
                        pos += 2 + 5;
                        ulong total = BitConverter.ToUInt64(body, pos);
                        pos += 8;
                        MemoryStream text = new MemoryStream();
                        for (int chunk; total != ulong.MaxValue && (chunk = BitConverter.ToInt32(body, pos)) != 0; pos += chunk)
                        {
                            pos += 4;
                            text.Write(body, pos, chunk);
                        }
                        pos += total == ulong.MaxValue ? 0 : 4;
                        value = total == ulong.MaxValue ? null : Encoding.Unicode.GetString(text.ToArray());
                    }
                    else if (type == 0xE7)
                    {
                        pos += 2 + 5;
                        int length = BitConverter.ToUInt16(body, pos);
                        pos += 2;
                        value = length == 0xFFFF ? null : Encoding.Unicode.GetString(body, pos, length);
                        pos += length == 0xFFFF ? 0 : length;
                    }
                    else if (type == 0x63)
                    {
                        pos += 4 + 5;
                        int length = BitConverter.ToInt32(body, pos);
                        pos += 4;
                        value = length < 0 ? null : Encoding.Unicode.GetString(body, pos, length);
                        pos += Math.Max(length, 0);
                    }
                    else
                    {
                        throw new NotSupportedException($"不支持的参数类型 0x{type:X2}");
                    }
                    parameters.Add(new SqliteParameter(name, (object)value ?? DBNull.Value));
                }
            }
            catch (Exception ex)
            {
                reply.Error(ex.Message, 0xFE);
                return;
            }
            // The declaration list is dropped, so a declared type such as int or datetime is never
            // applied and every parameter reaches SQLite as text or null, unlike SQL Server, which
            // converts each value to its declared type.
            Execute(db, (string)parameters[0].Value, parameters.Skip(2).ToList(), reply, true);
        }

        /// <summary>Runs a batch on SQLite: every result set goes back as nvarchar(max) text, then the rows affected, or the error.</summary>
        private static void Execute(SqliteConnection db, string sql, List<SqliteParameter> parameters, Reply reply, bool rpc)
        {
            byte done = rpc ? (byte)0xFF : (byte)0xFD;
            try
            {
                using (SqliteCommand cmd = db.CreateCommand())
                {
                    cmd.CommandText = Rewrite(sql);
                    cmd.Parameters.AddRange(parameters);
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount == 0)
                            {
                                continue;
                            }
                            reply.Write((byte)0x81);
                            reply.Write((ushort)reader.FieldCount);
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                reply.Write(new byte[] { 0, 0, 0, 0, 0x01, 0x00, 0xE7, 0xFF, 0xFF });
                                reply.Write(Collation);
                                reply.BVarChar(reader.GetName(i));
                            }
                            long rows = 0;
                            while (reader.Read())
                            {
                                rows++;
                                reply.Write((byte)0xD1);
                                for (int i = 0; i < reader.FieldCount; i++)
                                {
                                    if (reader.IsDBNull(i))
                                    {
                                        reply.Write(ulong.MaxValue);
                                        continue;
                                    }
                                    // Each value is turned into text with the invariant culture,
                                    // so a number 7.1 arrives as the string "7.1". Where SQL
                                    // Server would send a typed column, a reader call such as
                                    // GetDecimal on it throws InvalidCastException here.
                                    byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture));
                                    reply.Write((ulong)text.Length);
                                    if (text.Length > 0)
                                    {
                                        reply.Write(text.Length);
                                        reply.Write(text);
                                    }
                                    reply.Write(0);
                                }
                            }
                            reply.Done(done, 0x11, 0xC1, rows);
                        }
                        while (reader.NextResult());
                        reply.Done(done, (ushort)(rpc ? 0x11 : 0x10), 0xC3, Math.Max(reader.RecordsAffected, 0));
                    }
                }
                if (rpc)
                {
                    reply.Done(0xFE, 0, 0, 0);
                }
            }
            catch (Exception ex)
            {
                reply.Error(ex.Message, rpc ? (byte)0xFE : (byte)0xFD);
            }
        }

        /// <summary>
        /// The T-SQL that the project sends and SQLite lacks: "select top N" (also in a sub-select)
        /// becomes a LIMIT N, "delete T where" gains its FROM, an insert/update/delete that follows
        /// another statement without ";" starts a new one, and "+" beside a string literal
        /// concatenates. getdate() and newid() are functions of the connection.
        /// </summary>
        public static string Rewrite(string sql)
        {
            List<string> tokens = Token.Matches(sql).Select(m => m.Value).ToList();
            List<string> limits = new List<string> { null };
            StringBuilder result = new StringBuilder();
            string previous = ";";
            Action flushLimit = () =>
            {
                if (limits[limits.Count - 1] != null)
                {
                    result.Append(" limit ").Append(limits[limits.Count - 1]);
                    limits[limits.Count - 1] = null;
                }
            };
            for (int i = 0; i < tokens.Count; i++)
            {
                string token = tokens[i];
                if (string.IsNullOrWhiteSpace(token) || token.StartsWith("--"))
                {
                    result.Append(token);
                    continue;
                }
                int next = i + 1;
                while (next < tokens.Count && string.IsNullOrWhiteSpace(tokens[next]))
                {
                    next++;
                }
                string word = token.ToLowerInvariant();
                string nextWord = next < tokens.Count ? tokens[next].ToLowerInvariant() : string.Empty;
                if (limits.Count == 1 && previous != ";" && (word == "insert" || word == "update" || word == "delete"))
                {
                    flushLimit();
                    result.Append("; ");
                }
                if (word == "select" && nextWord == "top")
                {
                    int count = next + 1;
                    while (count < tokens.Count && string.IsNullOrWhiteSpace(tokens[count]))
                    {
                        count++;
                    }
                    limits[limits.Count - 1] = tokens[count];
                    i = count;
                }
                else if (word == "delete" && nextWord != "from")
                {
                    token += " from";
                }
                else if (token == "+" && (previous.StartsWith("'") || nextWord.StartsWith("'")))
                {
                    token = "||";
                }
                else if (token == "(")
                {
                    limits.Add(null);
                }
                else if (token == ")" && limits.Count > 1)
                {
                    flushLimit();
                    limits.RemoveAt(limits.Count - 1);
                }
                else if (token == ";")
                {
                    flushLimit();
                }
                result.Append(token);
                previous = token;
            }
            flushLimit();
            return result.ToString();
        }

        /// <summary>A reply message: the tokens, then split into packets of type 4.</summary>
        private class Reply
        {
            private readonly MemoryStream data = new MemoryStream();
            private readonly BinaryWriter writer;

            public Reply()
            {
                writer = new BinaryWriter(data);
            }

            public void Write(byte value) => writer.Write(value);
            public void Write(ushort value) => writer.Write(value);
            public void Write(int value) => writer.Write(value);
            public void Write(ulong value) => writer.Write(value);
            public void Write(byte[] value) => writer.Write(value);

            public void BVarChar(string value)
            {
                writer.Write((byte)value.Length);
                writer.Write(Encoding.Unicode.GetBytes(value));
            }

            public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
            {
                writer.Write((byte)0xE3);
                writer.Write((ushort)(3 + newValue.Length + oldValue.Length));
                writer.Write(type);
                writer.Write((byte)newValue.Length);
                writer.Write(newValue);
                writer.Write((byte)oldValue.Length);
                writer.Write(oldValue);
            }

            public void Done(byte token, ushort status, ushort command, long rows)
            {
                writer.Write(token);
                writer.Write(status);
                writer.Write(command);
                writer.Write(rows);
            }

            /// <summary>ERROR (class 16, so the client raises SqlException), then the closing DONE with the error bit.</summary>
            public void Error(string message, byte done)
            {
                byte[] text = Encoding.Unicode.GetBytes(message);
                writer.Write((byte)0xAA);
                writer.Write((ushort)(4 + 1 + 1 + 2 + text.Length + 1 + 2 * "StandIn".Length + 1 + 4));
                writer.Write(50000);
                writer.Write((byte)1);
                writer.Write((byte)16);
                writer.Write((ushort)message.Length);
                writer.Write(text);
                BVarChar("StandIn");
                BVarChar(string.Empty);
                writer.Write(1);
                Done(done, 0x02, 0, 0);
            }

            public void Send(Stream stream, int packetSize)
            {
                byte[] all = data.ToArray();
                int offset = 0;
                byte packetId = 1;
                do
                {
                    int length = Math.Min(packetSize - 8, all.Length - offset);
                    bool last = offset + length == all.Length;
                    byte[] packet = new byte[8 + length];
                    packet[0] = 0x04;
                    packet[1] = (byte)(last ? 0x01 : 0x00);
                    packet[2] = (byte)((length + 8) >> 8);
                    packet[3] = (byte)(length + 8);
                    packet[6] = packetId++;
                    Array.Copy(all, offset, packet, 8, length);
                    stream.Write(packet, 0, packet.Length);
                    offset += length;
                }
                while (offset < all.Length);
            }
        }
    }
}
