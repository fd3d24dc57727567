/*
 * Checks the team-scoring rules of BridgeTable, BoardInfo and ScoreSheet on small hand-built
 * tables whose closed-room boards mirror the open-room board numbers. Each test sets a few IMP,
 * board-a-match or score values, runs one scoring step and compares the result with hand-worked
 * totals. The last test covers the printed team sheet in both team and knock-out format.
 */
using System.Collections.Generic;
using System.Linq;
using SelfPrintClient.Model;
using Xunit;

namespace SelfPrintClient.Tests
{
    /// <summary>
    /// The scoring rules that the sheets rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Closed-room boards copy only the board numbers, so every score or IMP comes from the
        /// open room unless a test sets the closed copy itself.
        /// </summary>
        private static BridgeTable Table(params ReceiveData[] open)
        {
            return new BridgeTable { OpenBoards = open.ToList(), CloseBoards = open.Select(b => new ReceiveData { Board = b.Board }).ToList() };
        }

        /// <summary>
        /// Only board 1 carries IMPs and boards 2 to 4 stay empty, so the margin is home minus
        /// visiting.
        /// </summary>
        private static BridgeTable ImpTable(int home, int visiting)
        {
            return Table(new ReceiveData { Board = 1, HomeIMP = home, VisitingIMP = visiting }, new ReceiveData { Board = 2 },
                new ReceiveData { Board = 3 }, new ReceiveData { Board = 4 });
        }

        [Fact]
        public void SetIMPVPConvertsTheMarginOnTheVpScale()
        {
            BridgeTable tie = ImpTable(5, 5);
            tie.SetIMPVP(0, 0);
            // A tie splits the VPs evenly at 10 each.
            Assert.Equal(new[] { 10m, 10m }, new[] { tie.HomeVP, tie.VisitingVP });

            BridgeTable loss = ImpTable(0, 10);
            loss.SetIMPVP(0, 0);
            // A 10-IMP loss gives 5 against 15.
            Assert.Equal(new[] { 5m, 15m }, new[] { loss.HomeVP, loss.VisitingVP });

            // Adjustments start the totals, and a margin of 2.5 counts as 3.
            BridgeTable adjusted = ImpTable(1, 0);
            adjusted.SetIMPVP(1.5m, 0);
            Assert.Equal(2.5m, adjusted.HomeIMPs);
            // Home IMPs are the 1.5 adjustment plus 1 from board 1, and the VP pair still sums to
            // 20.
            Assert.Equal(new[] { 11.76m, 8.24m }, new[] { adjusted.HomeVP, adjusted.VisitingVP });
        }

        [Fact]
        public void BoardAMatchScoreAndTotalPointsComeFromTheRightRooms()
        {
            BridgeTable table = Table(new ReceiveData { Board = 1, HomeBAMIMP = 1, NSScore = 620 }, new ReceiveData { Board = 2, HomeBAMIMP = 0.5m, VisitingBAMIMP = 0.5m, EWScore = 400 });
            table.CloseBoards[0].EWScore = 100;
            table.CloseBoards[1].NSScore = 50;

            // Home gets 1 + 0.5 on the boards plus the 0.5 adjustment, which is 2. Visiting gets
            // 0.5 plus the -1, which is -0.5.
            table.SetBoardAMatchScore(0.5m, -1);
            Assert.Equal(new[] { 2m, -0.5m }, new[] { table.HomeBAMIMPs, table.VisitingBAMIMPs });

            // Home totals open NS plus closed EW (620 + 100 = 720). Visiting totals open EW plus
            // closed NS (400 + 50 = 450).
            table.ScoringTP();
            Assert.Equal(new[] { 720, 450 }, new[] { table.HomeTP, table.VisitingTP });
        }

        [Fact]
        public void TableBoardsPairTheRoomsAndRepeatVulnerabilityEvery16Boards()
        {
            List<ReceiveData> open = new[] { 16, 17, 32 }.Select(n => new ReceiveData { Board = n, Contract = "4S", NSScore = 420 }).ToList();
            List<ReceiveData> closed = new[] { 16, 17, 32 }.Select(n => new ReceiveData { Board = n, Contract = "3NT" }).ToList();
            List<BoardInfo> boards = BoardInfo.GetTableBoards(open, closed);
            // Board 32 repeats the vulnerability of board 16, and board 17 starts the cycle again
            // with none.
            Assert.Equal(new[] { "ew", "none", "ew" }, boards.Select(b => b.vulnerable));
            // Each contract comes from its own room, and the unset open-room EW score prints as an
            // empty string.
            Assert.Equal(new[] { "4S", "3NT", "420", "" }, new[] { boards[0].openContract, boards[0].closeContract, boards[0].strOpenNSScore, boards[0].strOpenEWScore });
        }

        [Fact]
        public void TeamSheetScoredBoardAMatch()
        {
            ScoreSheetParam p = new ScoreSheetParam { TeamScoreMethod = TeamScoreMethodType.Board_A_Match, SectionFormat = SectionFormatType.Team, HiddenRound = true, RoundNO = 3, TableNO = 2 };
            TableBasicInfo info = new TableBasicInfo { HomeAdjustBAM = 0.5m, VisitingPenaltyBAM = 1, HomeTotalBAM = 4, HomeTotalCarryOverBAM = 1 };
            BridgeTable table = Table(new ReceiveData { Board = 1, HomeBAMIMP = 1 });
            // The page shows 1.5 home BAMs (1 + 0.5 adjustment) and the visiting penalty of 1
            // printed as -1.
            string page = JobTests.PrintedPage(new ScoreSheet(p, "", table, info, "en-US"), "scorecard");
            foreach (string line in new[] { "header: Previous table2Next table", "homeIMPs: 1.5", "totalIMPs: BAMs", "homeAdj: 0.5", "visitPunish: -1",
                "punish: Count BAM for BAM", "hiddenVPAndTotalIMP: True", "isBoardAMatch: 1" })
                Assert.Contains(line, page);

            p.SectionFormat = SectionFormatType.KnockOut;
            p.SegNO = 2;
            page = JobTests.PrintedPage(new ScoreSheet(p, "", Table(new ReceiveData { Board = 1, HomeBAMIMP = 1 }), info, "en-US"), "scorecard");
            // In knock-out format, 6.5 matches the 4 total BAMs plus 1 carried over plus this
            // table's 1.5.
            Assert.Contains("homeVP: 6.5", page);
            Assert.Contains("vpAndTotalIMP: BAMs + IMPs", page);
        }
    }
}
