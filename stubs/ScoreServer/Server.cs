// Stand-in for the tournament server, which cannot be had here. It answers SelfPrintClient's
// calls (HTTP POST /<call name>, JSON arguments, JSON answer) on 127.0.0.1 only, computing each
// answer from a JSON data file. Print counts are kept in memory and start at zero.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ScoreServer
{
    public class Server
    {
        private readonly TcpListener listener;
        private readonly JObject data;
        private readonly Dictionary<string, int> printCounts = new Dictionary<string, int>();

        public Server(int port, string dataFile)
        {
            data = JObject.Parse(File.ReadAllText(dataFile));
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
        }

        /// <summary>
        /// The port listened on; a free one when 0 was asked for.
        /// </summary>
        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// ScoreServer.exe [port] [data file]: port 8090 and tournament.json beside the exe by default.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tournament.json");
            Server server = new Server(port, dataFile);
            Console.WriteLine("ScoreServer listening on 127.0.0.1:{0}", server.Port);
            server.Serve();
        }

        /// <summary>
        /// Answers one connection at a time, for as long as the process runs.
        /// </summary>
        public void Serve()
        {
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    try
                    {
                        Handle(stream);
                    }
                    catch (IOException)
                    {
                    }
                }
            }
        }

        private void Handle(NetworkStream stream)
        {
            StringBuilder head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0)
                    return;
                head.Append((char)b);
            }
            string[] lines = head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.None);
            string call = lines[0].Split(' ')[1].TrimStart('/');
            string lengthLine = lines.FirstOrDefault(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase));
            byte[] body = new byte[lengthLine == null ? 0 : int.Parse(lengthLine.Substring(15).Trim())];
            if (lines.Any(l => l.IndexOf("100-continue", StringComparison.OrdinalIgnoreCase) >= 0))
                Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
            for (int read = 0, n; read < body.Length; read += n)
                if ((n = stream.Read(body, read, body.Length - read)) == 0)
                    return;

            string status = "200 OK", answer;
            try
            {
                answer = Answer(call, JObject.Parse(Encoding.UTF8.GetString(body))).ToString(Formatting.None);
            }
            catch (Exception ex)
            {
                status = ex is KeyNotFoundException ? "404 Not Found" : "500 Internal Server Error";
                answer = ex.Message;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            Write(stream, string.Format("HTTP/1.1 {0}\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n", status, bytes.Length));
            stream.Write(bytes, 0, bytes.Length);
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        private JToken Answer(string call, JObject args)
        {
            switch (call)
            {
                case "ConnectToServer":
                    return new JObject { ["ReturnValue"] = true, ["tour"] = data["Tour"], ["setting"] = data["Setting"] };
                case "GetScoreSheetParam":
                    string entries = (int)args["pType"] == 0 ? "MemberNOs" : "TeamIDs";
                    return new JArray(data["Sheets"].Where(s => s[entries].Values<string>().Contains((string)args["param"])).Select(s => s["Param"]));
                case "GetFinishBoardNumber":
                    JToken table = Table(args);
                    if (table == null)
                        return new JObject();
                    JToken open = table["Table"]["OpenBoards"], closed = table["Table"]["CloseBoards"];
                    int finished = open.Count(o => Played(o, "Result") && closed.Any(c => (int)c["Board"] == (int)o["Board"] && Played(c, "Result")));
                    return Finish(table, (int)table["BoardsDue"], finished, args);
                case "GetTable":
                    return Table(args)?["Table"] ?? JValue.CreateNull();
                case "GetTableBasicInfo":
                    return Table(args)?["BasicInfo"] ?? JValue.CreateNull();
                case "PrintCountAdd":
                    if (Table(args) == null)
                        return false;
                    printCounts[args.ToString(Formatting.None)] = PrintCount(args) + 1;
                    return true;
                case "GetFinishBoardNumberPair":
                case "GetFinishBoardNumberBAM":
                    bool pair = call.EndsWith("Pair");
                    JToken entry = Entry(args, pair);
                    if (entry == null)
                        return new JObject();
                    List<JToken> rows = Rows(entry, args, pair);
                    int played = pair ? rows.Count(r => Played(r, "Result")) : rows.Count(r => Played(r, "OpenResult") && Played(r, "ClosedResult"));
                    return Finish(entry, (int)entry["BoardsPerRound"] * args["rounds"].Count(), played, args);
                case "GetPairScoreSheet":
                    entry = Entry(args, true);
                    if (entry == null)
                        return JValue.CreateNull();
                    JObject sheet = (JObject)entry["Sheet"].DeepClone();
                    sheet["boards"] = new JArray(Rows(entry, args, true));
                    return sheet;
                case "GetBAMScoreSheet":
                    entry = Entry(args, false);
                    return entry == null ? JValue.CreateNull() : new JArray(Rows(entry, args, false));
                case "GetTestParam":
                    return data["Test"]["Param"];
                case "GetTestTable":
                    return data["Test"]["Table"];
                case "GetTestTableBasicInfo":
                    return data["Test"]["BasicInfo"];
            }
            throw new KeyNotFoundException("No call " + call);
        }

        private static bool Played(JToken board, string result)
        {
            return !string.IsNullOrEmpty((string)board[result]);
        }

        private int PrintCount(JObject args)
        {
            int count;
            printCounts.TryGetValue(args.ToString(Formatting.None), out count);
            return count;
        }

        /// <summary>
        /// Boards due, boards played and the print count of the sheet that args name.
        /// </summary>
        private JObject Finish(JToken entry, int due, int finished, JObject args)
        {
            return new JObject
            {
                ["ReturnValue"] = due,
                ["finishCount"] = finished,
                ["printHand"] = entry["PrintHand"],
                ["isMax"] = (int)entry["MaxPrintCount"] > 0,
                ["printCount"] = PrintCount(args),
                ["maxPrintCount"] = entry["MaxPrintCount"]
            };
        }

        private JToken Table(JObject args)
        {
            return data["Tables"].FirstOrDefault(t => (int)t["SectionID"] == (int)args["sectionID"] && (int)t["RoundNO"] == (int)args["roundNO"]
                && (int)t["SegNO"] == (int)args["segNO"] && (int)t["TableNO"] == (int)args["tableNO"]);
        }

        /// <summary>
        /// The pair, by its pair number, or the board-a-match team, by its team number.
        /// </summary>
        private JToken Entry(JObject args, bool pair)
        {
            return data[pair ? "Pairs" : "BAMTeams"].FirstOrDefault(e => (int)e["SectionID"] == (int)args["sectionID"]
                && (pair ? (int)e["Sheet"]["PairNO"] == (int)args["pairNO"] : (int)e["TeamNO"] == (int)args["teamNO"]));
        }

        /// <summary>
        /// The entry's boards in the rounds asked for; segments for a knockout.
        /// </summary>
        private static List<JToken> Rows(JToken entry, JObject args, bool pair)
        {
            List<int> rounds = args["rounds"].Values<int>().ToList();
            string round = !pair && (bool)args["isKnockOut"] ? "SegNO" : "RoundNO";
            return (pair ? entry["Sheet"]["boards"] : entry["Boards"]).Where(b => rounds.Contains((int)b[round])).ToList();
        }
    }
}
