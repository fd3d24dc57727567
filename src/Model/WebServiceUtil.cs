/*
 * Every public method sends its request through the generic Call. Call reads the server address
 * from the saved setting, POSTs the anonymous argument object as JSON and turns the reply into the
 * type asked for. Calls that answer with several values read the reply into a private answer class
 * and copy its properties into out parameters. Because Call swallows every exception, callers can
 * only tell a failure apart by its default result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using PrimeLog;

namespace SelfPrintClient.Model
{
    /// <summary>
    /// Client of the tournament server at SelfServerSetting's IP and port: one HTTP POST a call to
    /// "/call name", the arguments as a JSON object named like the parameters, the answer as JSON.
    /// A call with out parameters is answered by an object with ReturnValue and each out value.
    /// A failed call is logged and gives false, null or a null count.
    /// </summary>
    public static class WebServiceUtil
    {
        /// <summary>
        /// Holds the ConnectToServer reply; its property names are the JSON keys it reads.
        /// </summary>
        private class ConnectAnswer
        {
            public bool ReturnValue { get; set; }
            public TourInfo tour { get; set; }
            public DataSetting setting { get; set; }
        }

        private class FinishAnswer
        {
            /// <summary>
            /// This is nullable so that a reply without the field gives null rather than 0. The
            /// server answers an unknown table or entry with "{}", so that case gives null, just
            /// like a failed call.
            /// </summary>
            public int? ReturnValue { get; set; }
            public int finishCount { get; set; }
            public bool printHand { get; set; }
            public bool isMax { get; set; }
            public int printCount { get; set; }
            public int maxPrintCount { get; set; }
        }

        /// <summary>
        /// Any exception ends up here and returns default(T). That covers a refused connection, an
        /// HTTP error status (GetResponse throws on 404 or 500) and a reply that isn't valid JSON.
        /// The default is null for classes, lists and int?, and false for bool.
        /// </summary>
        private static T Call<T>(string name, object args)
        {
            try
            {
                SelfServerSetting setting = SelfServerSetting.GetInstance();
                // The setting is read again on every call, so a SaveSetting to another IP or port
                // takes effect from the next call onward.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(string.Format("http://{0}:{1}/{2}", setting.IP, setting.Port, name));
                request.Method = "POST";
                request.ContentType = "application/json; charset=utf-8";
                // The anonymous object's property names become the JSON keys, so the argument
                // names, such as sectionID, must match what the server reads. "new { }" sends
                // "{}".
                byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(args));
                using (Stream stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(LogType.WEB, string.Format("{0} failed: {1}", name, ex.Message));
                return default(T);
            }
        }

        private static int? Finish(string name, object args, out int finishCount, out bool printHand, out bool isMax, out int printCount, out int maxPrintCount)
        {
            // If the call failed, a fresh answer is used instead. That leaves every out value at 0
            // or false and the return value null.
            FinishAnswer answer = Call<FinishAnswer>(name, args) ?? new FinishAnswer();
            finishCount = answer.finishCount;
            printHand = answer.printHand;
            isMax = answer.isMax;
            printCount = answer.printCount;
            maxPrintCount = answer.maxPrintCount;
            return answer.ReturnValue;
        }

        public static bool ConnectToServer(out TourInfo tour, out DataSetting setting)
        {
            // On failure, ReturnValue is false and both tour and setting are null.
            ConnectAnswer answer = Call<ConnectAnswer>("ConnectToServer", new { }) ?? new ConnectAnswer();
            tour = answer.tour;
            setting = answer.setting;
            return answer.ReturnValue;
        }

        /// <summary>
        /// The sheets due to a member number or team ID; empty when there are none.
        /// </summary>
        public static List<ScoreSheetParam> GetScoreSheetParam(string param, RequestParamType pType)
        {
            // Gives null when the call fails, which is distinct from the empty list given when
            // nothing is due.
            return Call<List<ScoreSheetParam>>("GetScoreSheetParam", new { param, pType });
        }

        /// <summary>
        /// The boards due at a team table; finishCount of them have a result.
        /// </summary>
        public static int? GetFinishBoardNumber(int sectionID, int roundNO, int segNO, int tableNO, bool isHomeTeam, out int finishCount, out bool printHand, out bool isMax, out int printCount, out int maxPrintCount)
        {
            // The return value is the number of boards due. It is null both when the server finds
            // no such table and when the call fails.
            return Finish("GetFinishBoardNumber", new { sectionID, roundNO, segNO, tableNO, isHomeTeam }, out finishCount, out printHand, out isMax, out printCount, out maxPrintCount);
        }

        public static BridgeTable GetTable(int sectionID, int roundNO, int segNO, int tableNO)
        {
            return Call<BridgeTable>("GetTable", new { sectionID, roundNO, segNO, tableNO });
        }

        public static TableBasicInfo GetTableBasicInfo(int sectionID, int roundNO, int segNO, int tableNO)
        {
            return Call<TableBasicInfo>("GetTableBasicInfo", new { sectionID, roundNO, segNO, tableNO });
        }

        /// <summary>
        /// Raises the print count of a team sheet.
        /// </summary>
        public static bool PrintCountAdd(int sectionID, int roundNO, int segNO, int tableNO, bool isHomeTeam)
        {
            // Gives false both when the server finds no such table and when the call fails.
            return Call<bool>("PrintCountAdd", new { sectionID, roundNO, segNO, tableNO, isHomeTeam });
        }

        public static int? GetFinishBoardNumberPair(int sectionID, List<int> rounds, int pairNO, out int finishCount, out bool printHand, out bool isMax, out int printCount, out int maxPrintCount)
        {
            // The sheet is named by section, pair number and the list of rounds, rather than by a
            // table.
            return Finish("GetFinishBoardNumberPair", new { sectionID, rounds, pairNO }, out finishCount, out printHand, out isMax, out printCount, out maxPrintCount);
        }

        public static PairScoreSheet GetPairScoreSheet(int sectionID, List<int> rounds, int pairNO)
        {
            return Call<PairScoreSheet>("GetPairScoreSheet", new { sectionID, rounds, pairNO });
        }

        /// <summary>
        /// rounds are segments when isKnockOut.
        /// </summary>
        public static int? GetFinishBoardNumberBAM(int sectionID, bool isKnockOut, List<int> rounds, int teamNO, out int finishCount, out bool printHand, out bool isMax, out int printCount, out int maxPrintCount)
        {
            // isKnockOut is sent so that the server reads rounds as segment numbers for a
            // knockout.
            return Finish("GetFinishBoardNumberBAM", new { sectionID, isKnockOut, rounds, teamNO }, out finishCount, out printHand, out isMax, out printCount, out maxPrintCount);
        }

        public static List<BAMScoreSheet> GetBAMScoreSheet(int sectionID, bool isKnockOut, List<int> rounds, int teamNO)
        {
            return Call<List<BAMScoreSheet>>("GetBAMScoreSheet", new { sectionID, isKnockOut, rounds, teamNO });
        }

        /// <summary>
        /// The self-test sheet.
        /// </summary>
        public static ScoreSheetParam GetTestParam()
        {
            // The test calls take no arguments and send an empty JSON object.
            return Call<ScoreSheetParam>("GetTestParam", new { });
        }

        public static BridgeTable GetTestTable()
        {
            return Call<BridgeTable>("GetTestTable", new { });
        }

        public static TableBasicInfo GetTestTableBasicInfo()
        {
            return Call<TableBasicInfo>("GetTestTableBasicInfo", new { });
        }
    }
}
