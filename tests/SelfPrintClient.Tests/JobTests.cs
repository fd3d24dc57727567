/*
 * One server is started for the whole class and serves on a background thread, while each test's
 * constructor points the shared saved setting back at its port. Two tests move the setting to a
 * closed port, and xUnit makes a new instance for each test, so the setting is restored before
 * every one. Parallel runs are disabled because the tests share the setting, the server's
 * in-memory print counts, the log file and the rendered page files. Each page check looks for
 * substrings in the rendered text: "name: value" lines for parameters and " | "-joined rows for
 * the data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using SelfPrintClient.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelfPrintClient.Tests
{
    /// <summary>
    /// Each job from the entry to the printed page, against the server stand-in on a free
    /// loopback port with its own tournament.json.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// This is static, so the server is created once, before the first test of the class, on
        /// port 0, meaning a free port.
        /// </summary>
        private static readonly ScoreServer.Server Server = StartServer();

        private static ScoreServer.Server StartServer()
        {
            ScoreServer.Server server = new ScoreServer.Server(0, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tournament.json"));
            // The thread is a background thread because Serve never returns; the test process can
            // still exit.
            new Thread(server.Serve) { IsBackground = true }.Start();
            return server;
        }

        public JobTests()
        {
            // This runs before every test and undoes any port change an earlier test left in the
            // saved setting.
            Assert.True(SelfServerSetting.GetInstance().SaveSetting("127.0.0.1", Server.Port));
        }

        /// <summary>
        /// Prints the sheet as the program does and reads the text of the page it rendered.
        /// </summary>
        internal static string PrintedPage(ScoreSheet sheet, string page)
        {
            // The page file is opened as page plus ".emf", relative to the current directory.
            // FileShare.ReadWrite lets the read succeed while another handle on the file is still
            // open.
            Printer.GetPrinter().PrintReport(sheet.Report);
            using (FileStream stream = new FileStream(page + ".emf", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (MemoryStream bytes = new MemoryStream())
            {
                stream.CopyTo(bytes);
                // The bytes are decoded as UTF-16. The checks only look for substrings, so the
                // rest of the page's bytes don't matter.
                return Encoding.Unicode.GetString(bytes.ToArray());
            }
        }

        private static ScoreSheetParam OnlySheet(string entry, RequestParamType type)
        {
            // Fails the test unless the server lists exactly one sheet for the entry.
            return Assert.Single(WebServiceUtil.GetScoreSheetParam(entry, type));
        }

        [Fact]
        public void ConnectGivesTourAndLanguageAtTheSavedPort()
        {
            TourInfo tour;
            DataSetting setting;
            Assert.True(WebServiceUtil.ConnectToServer(out tour, out setting));
            Assert.Equal("Winter Congress", tour.Tourname);
            Assert.Equal("en-US", setting.Language);

            // Chooses a port different from the server's, either 1 or 2, where nothing is expected
            // to listen on loopback, so the next connect fails.
            int closedPort = Server.Port == 1 ? 2 : 1;
            Assert.True(SelfServerSetting.GetInstance().SaveSetting("127.0.0.1", closedPort));
            Assert.Equal(closedPort, SelfServerSetting.GetInstance().Port);
            // SaveSetting must also write the port into ServerSetting.json in the base directory.
            Assert.Contains("\"Port\":" + closedPort, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerSetting.json")));
            Assert.False(WebServiceUtil.ConnectToServer(out tour, out setting));
            // The failed call leaves a fresh answer object, so tour comes back null.
            Assert.Null(tour);
        }

        [Fact]
        public void EveryCallFailsWithNothingListening()
        {
            // Unlike the connect test, this doesn't assert the save; the constructor restores the
            // real port before the next test.
            SelfServerSetting.GetInstance().SaveSetting("127.0.0.1", Server.Port == 1 ? 2 : 1);
            int finish, printCount, maxPrintCount;
            bool printHand, isMax;
            List<int> rounds = new List<int> { 1 };
            // Each call is checked for its own failure value: null for objects, lists and the int?
            // counts, and false for PrintCountAdd.
            Assert.Null(WebServiceUtil.GetScoreSheetParam("12345", RequestParamType.MemberNO));
            Assert.Null(WebServiceUtil.GetFinishBoardNumber(1, 1, 0, 1, true, out finish, out printHand, out isMax, out printCount, out maxPrintCount));
            Assert.Null(WebServiceUtil.GetTable(1, 1, 0, 1));
            Assert.Null(WebServiceUtil.GetTableBasicInfo(1, 1, 0, 1));
            Assert.False(WebServiceUtil.PrintCountAdd(1, 1, 0, 1, true));
            Assert.Null(WebServiceUtil.GetFinishBoardNumberPair(4, rounds, 7, out finish, out printHand, out isMax, out printCount, out maxPrintCount));
            Assert.Null(WebServiceUtil.GetPairScoreSheet(4, rounds, 7));
            Assert.Null(WebServiceUtil.GetFinishBoardNumberBAM(3, false, rounds, 5, out finish, out printHand, out isMax, out printCount, out maxPrintCount));
            Assert.Null(WebServiceUtil.GetBAMScoreSheet(3, false, rounds, 5));
            Assert.Null(WebServiceUtil.GetTestParam());
            Assert.Null(WebServiceUtil.GetTestTable());
            Assert.Null(WebServiceUtil.GetTestTableBasicInfo());
            // The failure of the last call must have reached the log file under the WEB type.
            Assert.Contains("[WEB] GetTestTableBasicInfo failed", File.ReadAllText(PrimeLog.LogUtil.LogFile));
        }

        [Fact]
        public void TeamSheetPrintsImpsAndVpUntilTheLimit()
        {
            ScoreSheetParam p = OnlySheet("12345", RequestParamType.MemberNO);
            int finish, printCount, maxPrintCount;
            bool printHand, isMax;
            // 4 boards are due and all 4 have results at both tables. printCount is 0 because the
            // server's counts start at zero. isMax is true because a limit of 2 is set, not
            // because it has been reached.
            Assert.Equal(4, WebServiceUtil.GetFinishBoardNumber(p.SectionID, p.RoundNO, p.SegNO, p.TableNO, p.IsHomeTeam, out finish, out printHand, out isMax, out printCount, out maxPrintCount));
            // The order is finish, printHand, isMax, printCount, maxPrintCount.
            Assert.Equal(new object[] { 4, true, true, 0, 2 }, new object[] { finish, printHand, isMax, printCount, maxPrintCount });

            BridgeTable table = WebServiceUtil.GetTable(p.SectionID, p.RoundNO, p.SegNO, p.TableNO);
            TableBasicInfo info = WebServiceUtil.GetTableBasicInfo(p.SectionID, p.RoundNO, p.SegNO, p.TableNO);
            string page = PrintedPage(new ScoreSheet(p, "Winter Congress", table, info, "en-US"), "scorecard");
            // The last item is a board row with its fields joined by " | ". An empty field leaves
            // two spaces, as in "200 |  | 3 |".
            foreach (string line in new[] { "tourname: Winter Congress", "homeTeam: Aces", "visitTeam: Kings", "homeIMPs: 15", "visitIMPs: 5",
                "homeVP: 15.00", "visitVP: 5.00", "vpAndTotalIMP: VP", "hiddenVPAndTotalIMP: False", "4 | both | W | 3D | SQ | -2 | 200 |  | 3 |" })
                Assert.Contains(line, page);

            // The server keys its count by the exact argument JSON, so both adds must use the same
            // five arguments. Two adds bring the count to the limit of 2.
            Assert.True(WebServiceUtil.PrintCountAdd(p.SectionID, p.RoundNO, p.SegNO, p.TableNO, p.IsHomeTeam));
            Assert.True(WebServiceUtil.PrintCountAdd(p.SectionID, p.RoundNO, p.SegNO, p.TableNO, p.IsHomeTeam));
            WebServiceUtil.GetFinishBoardNumber(p.SectionID, p.RoundNO, p.SegNO, p.TableNO, p.IsHomeTeam, out finish, out printHand, out isMax, out printCount, out maxPrintCount);
            // isMax alone was already true before any print. It is printCount reaching
            // maxPrintCount that marks the limit.
            Assert.True(isMax && printCount >= maxPrintCount);
            // Round 9 names no table, so the server refuses the add and gives false.
            Assert.False(WebServiceUtil.PrintCountAdd(p.SectionID, 9, p.SegNO, p.TableNO, p.IsHomeTeam));
        }

        [Fact]
        public void KnockoutShowsTheRunningTotalButOnAFirstSegmentWithNoCarryOver()
        {
            ScoreSheetParam p = OnlySheet("11", RequestParamType.TeamID);
            BridgeTable table = WebServiceUtil.GetTable(p.SectionID, p.RoundNO, p.SegNO, p.TableNO);
            TableBasicInfo info = WebServiceUtil.GetTableBasicInfo(p.SectionID, p.RoundNO, p.SegNO, p.TableNO);
            string page = PrintedPage(new ScoreSheet(p, "Winter Congress", table, info, "en-US"), "scorecard");
            foreach (string line in new[] { "homeIMPs: 10", "homeVP: 42.5", "visitVP: 29", "homePunish: -1", "punish: Penalty", "hiddenVPAndTotalIMP: False" })
                Assert.Contains(line, page);

            // On a first segment, the running total still shows while there is a carry-over. info
            // is changed in place, so the next print sees a home carry-over of 0, and only then is
            // the total hidden.
            p.SegNO = 1;
            Assert.Contains("hiddenVPAndTotalIMP: False", PrintedPage(new ScoreSheet(p, "", table, info, "en-US"), "scorecard"));
            info.HomeTotalCarryOver = 0;
            Assert.Contains("hiddenVPAndTotalIMP: True", PrintedPage(new ScoreSheet(p, "", table, info, "en-US"), "scorecard"));
        }

        [Fact]
        public void BoardAMatchSheetFromTeamID()
        {
            ScoreSheetParam p = OnlySheet("5", RequestParamType.TeamID);
            int finish, printCount, maxPrintCount;
            bool printHand, isMax;
            // isKnockOut is false, so the rounds are read as round numbers. The 4 due is
            // BoardsPerRound times the number of rounds asked for. finish counts the rows that
            // have both an open and a closed result.
            Assert.Equal(4, WebServiceUtil.GetFinishBoardNumberBAM(p.SectionID, false, p.PairPrintRounds, p.TeamNO, out finish, out printHand, out isMax, out printCount, out maxPrintCount));
            Assert.Equal(4, finish);
            List<BAMScoreSheet> rows = WebServiceUtil.GetBAMScoreSheet(p.SectionID, false, p.PairPrintRounds, p.TeamNO);
            string page = PrintedPage(new ScoreSheet(p, "Winter Congress", rows, "en-US"), "scorecardBAM");
            foreach (string line in new[] { "TournamentName: Winter Congress", "TeamNO: 5", "TeamName: Spades", "BAMScore: << Score >>",
                "1 | 3 | 1 | 4S N = | 420 | 4S N -1 | 50 | 1 | Hearts", "2 | 1 | 4 | 1NT W -1 | 50 | 2S E = | -110 | 0 | Diamonds" })
                Assert.Contains(line, page);
            // Asking for round 2 alone filters the rows down to that round's boards, which are 2
            // here.
            Assert.Equal(2, WebServiceUtil.GetBAMScoreSheet(p.SectionID, false, new List<int> { 2 }, p.TeamNO).Count);
        }

        [Fact]
        public void PairSheetFromMemberNumber()
        {
            ScoreSheetParam p = OnlySheet("23457", RequestParamType.MemberNO);
            int finish, printCount, maxPrintCount;
            bool printHand, isMax;
            // p.TeamNO is passed as the pair number. The 4 due comes from BoardsPerRound times the
            // count of PairPrintRounds.
            Assert.Equal(4, WebServiceUtil.GetFinishBoardNumberPair(p.SectionID, p.PairPrintRounds, p.TeamNO, out finish, out printHand, out isMax, out printCount, out maxPrintCount));
            Assert.Equal(4, finish);
            PairScoreSheet sheet = WebServiceUtil.GetPairScoreSheet(p.SectionID, p.PairPrintRounds, p.TeamNO);
            string page = PrintedPage(new ScoreSheet(p, "Winter Congress", sheet, "en-US"), "scorecardPair");
            foreach (string line in new[] { "pTitle: Open Pairs  A", "pName: 7#  23456 Ann Smith - 23457 Bob Jones", "pAs: Seat",
                "1 | 2 | NS | 3 | 1 | 4S | N | HK | = | 420 | 0 | Lee - Park", "2 | 4 | EW | 9 | 4 | 3D | N | SQ | -2 | 0 | 200 | Kim - Wu" })
                Assert.Contains(line, page);
        }

        [Fact]
        public void EntriesWithNothingToPrint()
        {
            // An entry with nothing due gives an empty list, not the null that marks a failed
            // call.
            Assert.Empty(WebServiceUtil.GetScoreSheetParam("99999", RequestParamType.MemberNO));

            ScoreSheetParam p = OnlySheet("34567", RequestParamType.MemberNO);
            int finish, printCount, maxPrintCount;
            bool printHand, isMax;
            Assert.Equal(4, WebServiceUtil.GetFinishBoardNumber(p.SectionID, p.RoundNO, p.SegNO, p.TableNO, p.IsHomeTeam, out finish, out printHand, out isMax, out printCount, out maxPrintCount));
            // Only 3 of the 4 boards count, because a board counts only when both its open and
            // closed tables have a result.
            Assert.Equal(3, finish);
            // With round 9 there is no such table, so the server replies "{}" and the count comes
            // back null, the same as a failure.
            Assert.Null(WebServiceUtil.GetFinishBoardNumber(p.SectionID, 9, p.SegNO, p.TableNO, p.IsHomeTeam, out finish, out printHand, out isMax, out printCount, out maxPrintCount));
            Assert.Null(WebServiceUtil.GetTable(p.SectionID, 9, p.SegNO, p.TableNO));
        }

        [Fact]
        public void SelfTestSheetComesFromTheServer()
        {
            // None of the self-test calls take arguments; the server gives back its fixed test
            // sheet, table and basic info.
            ScoreSheetParam p = WebServiceUtil.GetTestParam();
            BridgeTable table = WebServiceUtil.GetTestTable();
            TableBasicInfo info = WebServiceUtil.GetTestTableBasicInfo();
            Assert.Equal("Test", p.SectionName);
            Assert.Contains("homeTeam: Test Home", PrintedPage(new ScoreSheet(p, "Test Score Sheet", table, info, "en-US"), "scorecard"));
        }
    }
}
