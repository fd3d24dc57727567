/*
 * Builds bridge score sheets as RDLC local reports and sends them to the printer. Each public
 * constructor stores its inputs and calls one of three builders: InitReport for a team table,
 * InitReportPair for a pair sheet, or InitReportBAM for a list of board-a-match sheets. Each
 * builder binds its rows under the dataset name "DataSet1", picks an embedded layout and fills
 * that layout's named parameters. The static print methods fetch data through WebServiceUtil and
 * refuse to print while boards are unfinished or the print limit is reached. Otherwise they build
 * a ScoreSheet and pass its Report to the shared printer, returning a message and a label brush
 * for the caller to show.
 */
using System;
using System.Collections.Generic;

using System.Drawing.Printing;

using PrimeLog;
using System.Windows.Forms;

using Newtonsoft.Json;

using System.Drawing.Imaging;
using BridgeLibrary.scale;

using System.Windows.Media;

using Microsoft.Reporting.WinForms;

namespace SelfPrintClient.Model
{
    /// <summary>
    /// One instance holds the LocalReport for one sheet. The report is built inside the
    /// constructor, and the print methods send it to the printer.
    /// </summary>
    public class ScoreSheet
    {
        /// <summary>
        /// Sets no fields, so Report stays null until a caller assigns it.
        /// </summary>
        public ScoreSheet()
        {
        }

        /// <summary>
        /// Called by the test print path. It fixes the tournament name to "Test Score Sheet" and
        /// the language to "en-US", and passes IMP adjustments to the table without checking
        /// Param.TeamScoreMethod.
        /// </summary>
        private ScoreSheet(ScoreSheetParam param, BridgeTable table, TableBasicInfo basicInfo)
        {
            this.Param = param;             //参数
            this.Tourname = "Test Score Sheet";
            this.Language = "en-US";      //语言
            this.Table = table;             //成绩信息
            this.BasicInfo = basicInfo;     //牌张信息
            // Called before InitReport, which later reads the table's IMP and VP totals and
            // BasicInfo when filling the report parameters.
            this.Table.SetIMPVP(basicInfo.HomeAdjustIMP, basicInfo.VisitingAdjustIMP); //设置IMP信息
            InitReport();
        }

        public ScoreSheet(ScoreSheetParam param, string tourname, BridgeTable table, TableBasicInfo basicInfo, string language)
        {
            this.Param = param;             //参数
            this.Tourname = tourname;       //比赛名
            this.Table = table;             //成绩信息
            this.BasicInfo = basicInfo;     //牌张信息
            this.Language = language;      //语言
            // The scoring method decides which adjustment pair the table receives: board-a-match
            // adjustments for Board_A_Match, IMP adjustments for anything else. SetReportParameter
            // makes the same choice for the printed adjustment and penalty cells, so the total and
            // its adjustment lines are of the same kind.
            if (param.TeamScoreMethod == TeamScoreMethodType.Board_A_Match)
                this.Table.SetBoardAMatchScore(basicInfo.HomeAdjustBAM, basicInfo.VisitingAdjustBAM);           //设置BAM信息
            else
                this.Table.SetIMPVP(basicInfo.HomeAdjustIMP, basicInfo.VisitingAdjustIMP); //设置IMP信息
            InitReport();
        }

        /// <summary>
        /// This path sets no Table or BasicInfo, so it must use the pair builder. InitReport would
        /// dereference Table and BasicInfo, and both stay null here.
        /// </summary>
        public ScoreSheet(ScoreSheetParam param, string tourname, PairScoreSheet scoreSheet, string language)
        {
            this.Param = param;             //参数
            this.Tourname = tourname;       //比赛名
            this.PairScoreSheet = scoreSheet;
            this.Language = language;      //语言
            InitReportPair();
        }

        /// <summary>
        /// The list is bound directly as the report rows. Table, BasicInfo and PairScoreSheet stay
        /// null on this path.
        /// </summary>
        public ScoreSheet(ScoreSheetParam param, string tourname, List<BAMScoreSheet> scoreSheets, string language)
        {
            this.Param = param;             //参数
            this.Tourname = tourname;       //比赛名
            this.BAMScoreSheetBoards = scoreSheets;
            this.Language = language;      //语言
            InitReportBAM();
        }
        /// <summary>
        /// Each builder creates a new one, owned by mform_components. The report dataset holds this
        /// object, so the rows are whatever its DataSource is set to.
        /// </summary>
        private BindingSource ProductBindingSource;
        /// <summary>
        /// Builds the team sheet. GetTableBoards combines the open-room and closed-room board lists
        /// into the rows, and the layout is scorecard.rdlc. Table and BasicInfo must already be
        /// set, and the table must already hold its adjusted scores.
        /// </summary>
        private void InitReport()
        {
            // Every builder starts from a new LocalReport, so nothing from an earlier report
            // carries over.
            Report = new Microsoft.Reporting.WinForms.LocalReport();
            List<BoardInfo> containerData = BoardInfo.GetTableBoards(this.Table.OpenBoards, this.Table.CloseBoards);
            mform_components = new System.ComponentModel.Container();
            Microsoft.Reporting.WinForms.ReportDataSource reportDataSource = new Microsoft.Reporting.WinForms.ReportDataSource();
            ProductBindingSource = new BindingSource(mform_components);
            ((System.ComponentModel.ISupportInitialize)(this.ProductBindingSource)).BeginInit();
            // This name must match the dataset name declared inside the embedded layout, or the
            // report has no data for its table.
            reportDataSource.Name = "DataSet1";
            reportDataSource.Value = ProductBindingSource;
            Report.DataSources.Add(reportDataSource);
            // An embedded resource name is the default namespace followed by the folder path of
            // the .rdlc file. Moving or renaming the file changes this string.
            Report.ReportEmbeddedResource = @"SelfPrintClient.Rdlc.scorecard.rdlc";
            ((System.ComponentModel.ISupportInitialize)(this.ProductBindingSource)).EndInit();
            // The rows are attached after EndInit. The report dataset holds the binding source
            // itself, so it sees this list without being added again.
            ProductBindingSource.DataSource = containerData;
            // Parameters are set after the layout has been chosen, because LocalReport checks
            // parameter names against the layout definition. SetReportParameter catches and logs
            // its own exceptions, so the constructor finishes even when parameters fail.
            this.SetReportParameter();
            Report.DataSources.Add(reportDataSource);
        }

        /// <summary>
        /// Builds the pair sheet using the same steps as InitReport. The rows are
        /// PairScoreSheet.boards, the layout is scorecardPair.rdlc, and the parameters come from
        /// SetReportParameterPair.
        /// </summary>
        private void InitReportPair()
        {
            Report = new Microsoft.Reporting.WinForms.LocalReport();
            mform_components = new System.ComponentModel.Container();
            Microsoft.Reporting.WinForms.ReportDataSource reportDataSource = new Microsoft.Reporting.WinForms.ReportDataSource();
            ProductBindingSource = new BindingSource(mform_components);
            ((System.ComponentModel.ISupportInitialize)(this.ProductBindingSource)).BeginInit();
            reportDataSource.Name = "DataSet1";
            reportDataSource.Value = ProductBindingSource;
            Report.DataSources.Add(reportDataSource);
            Report.ReportEmbeddedResource = @"SelfPrintClient.Rdlc.scorecardPair.rdlc";
            ((System.ComponentModel.ISupportInitialize)(this.ProductBindingSource)).EndInit();
            // PairScoreSheet must be non-null here. PrintScoreSheetPair checks this before
            // constructing.
            ProductBindingSource.DataSource = this.PairScoreSheet.boards;
            this.SetReportParameterPair();
            Report.DataSources.Add(reportDataSource);
        }

        /// <summary>
        /// Builds the board-a-match sheet with the same steps. The rows are the BAMScoreSheet list,
        /// the layout is scorecardBAM.rdlc, and the parameters come from Param and Tourname.
        /// </summary>
        private void InitReportBAM()
        {
            this.Report = new Microsoft.Reporting.WinForms.LocalReport();
            mform_components = new System.ComponentModel.Container();
            Microsoft.Reporting.WinForms.ReportDataSource reportDataSource = new Microsoft.Reporting.WinForms.ReportDataSource();
            ProductBindingSource = new BindingSource(mform_components);
            ((System.ComponentModel.ISupportInitialize)(this.ProductBindingSource)).BeginInit();
            reportDataSource.Name = "DataSet1";
            reportDataSource.Value = ProductBindingSource;
            Report.DataSources.Add(reportDataSource);
            Report.ReportEmbeddedResource = @"SelfPrintClient.Rdlc.scorecardBAM.rdlc";
            ((System.ComponentModel.ISupportInitialize)(this.ProductBindingSource)).EndInit();
            // The list is the row source. A null list is rejected by PrintScoreSheetBAM before
            // this point, but an empty list reaches here.
            ProductBindingSource.DataSource = this.BAMScoreSheetBoards;
            this.SetReportParameterBAM();
            Report.DataSources.Add(reportDataSource);
        }
        
        /// <summary>
        /// Owner of ProductBindingSource. Each builder call replaces it with a new container.
        /// </summary>
        private System.ComponentModel.IContainer mform_components = null;

        /// <summary>
        /// ログレポート
        /// </summary>
        public Microsoft.Reporting.WinForms.LocalReport Report { set; get; }

        /// <summary>
        /// 言語
        /// </summary>
        private string Language { set; get; }

        /// <summary>
        /// Sent to the team and board-a-match layouts. The pair layout does not receive it.
        /// </summary>
        private string Tourname { set; get; }

        /// <summary>
        /// 参数
        /// </summary>
        private ScoreSheetParam Param { set; get; }

        /// <summary>
        /// 牌张信息
        /// </summary>
        private BridgeTable Table { set; get; }

        /// <summary>
        /// 成绩
        /// </summary>
        private TableBasicInfo BasicInfo { set; get; }

        /// <summary>
        /// Assigned only by the pair constructor and null on every other path.
        /// </summary>
        private PairScoreSheet PairScoreSheet { set; get; }

        /// <summary>
        /// Assigned only by the board-a-match constructor and null on every other path.
        /// </summary>
        private List<BAMScoreSheet> BAMScoreSheetBoards { set; get; }
        
        /// <summary>
        /// 设置报表参数
        /// </summary>
        private void SetReportParameter()
        {
            // Every parameter is built first and all SetParameters calls come at the end. An
            // exception while building, for example from a null Param or BasicInfo, skips all of
            // them, and the catch below logs it.
            try
            {
                // The header joins localized prefix and suffix strings around the numbers. For
                // round 3, segment 2, table 5 it reads roundPre 3 roundNext stanzaPre 2 stanzaNext
                // tablePre 5 tableNext.
                string header = "";

                // When HiddenRound is set, the header has no round part.
                if (!this.Param.HiddenRound)
                    header += SelfPrintClient.App_LocalResources.ReportScoreCardString.roundPre + this.Param.RoundNO + SelfPrintClient.App_LocalResources.ReportScoreCardString.roundNext;
                // Segment 0 leaves out the segment part. Any other value is printed as given.
                if (this.Param.SegNO != 0)
                    header += SelfPrintClient.App_LocalResources.ReportScoreCardString.stanzaPre + this.Param.SegNO + SelfPrintClient.App_LocalResources.ReportScoreCardString.stanzaNext;


                //tourname打印
                var tourObject = new ReportParameter("tourname", Tourname);

                // The table part is always appended, after the round and segment parts.
                header += SelfPrintClient.App_LocalResources.ReportScoreCardString.tablePre + this.Param.TableNO + SelfPrintClient.App_LocalResources.ReportScoreCardString.tableNext;
                    
                //设置项目名和节次
                var sectionName = new Microsoft.Reporting.WinForms.ReportParameter("sectionName", this.Param.SectionName);
                //设置项目名和节次(字母)
                var sectionLetter = new Microsoft.Reporting.WinForms.ReportParameter("sectionLetter", this.BasicInfo.SectionLetter);
                //设置(Section | 节 | ブロック)-(Round | 节 | ラウンド)-(Match | 桌 | 対戦)
                //(国际)(Round | 节 | ラウンド)-(Match | 桌 | 対戦)(Table | 桌 | テーブル)
                var reportHeader = new Microsoft.Reporting.WinForms.ReportParameter("header", header);
                //设置主队和客队的名称
                var homeTeam = new Microsoft.Reporting.WinForms.ReportParameter("homeTeam", this.BasicInfo.HomeTeamName);//本方
                // Team numbers are converted to text because these parameters are built from
                // strings.
                var homeTeamIndex = new Microsoft.Reporting.WinForms.ReportParameter("homeTeamIndex", this.BasicInfo.HomeTeamNO.ToString());
                var visitTeam = new Microsoft.Reporting.WinForms.ReportParameter("visitTeam", this.BasicInfo.VisitingTeamName);//对方
                var visitTeamIndex = new Microsoft.Reporting.WinForms.ReportParameter("visitTeamIndex", this.BasicInfo.visitingTeamNO.ToString());

                var oN = new ReportParameter("oN", BasicInfo.ONPlayer);
                var oS = new ReportParameter("oS", BasicInfo.OSPlayer);
                var oE = new ReportParameter("oE", BasicInfo.OEPlayer);
                var oW = new ReportParameter("oW", BasicInfo.OWPlayer);
                var cN = new ReportParameter("cN", BasicInfo.CNPlayer);
                var cS = new ReportParameter("cS", BasicInfo.CSPlayer);
                var cE = new ReportParameter("cE", BasicInfo.CEPlayer);
                var cW = new ReportParameter("cW", BasicInfo.CWPlayer);

                //设置主队或客队(Total IMPs)
                string homeIMP = "";
                string visitIMP = "";
                // The IMP cells show the table's board-a-match totals under Board_A_Match and its
                // IMP totals under any other method.
                if (Param.TeamScoreMethod == TeamScoreMethodType.Board_A_Match)
                {
                    // "####0.##" prints up to two decimals and drops trailing zeros. So 12.5
                    // prints "12.5", 7.0 prints "7", 3.456 rounds to "3.46", and zero still prints
                    // "0" because of the 0 placeholder.
                    homeIMP = Table.HomeBAMIMPs.ToString("####0.##");
                    visitIMP = Table.VisitingBAMIMPs.ToString("####0.##");
                }
                else
                {
                    homeIMP = Table.HomeIMPs.ToString("####0.##");
                    visitIMP = Table.VisitingIMPs.ToString("####0.##");
                }
                var homeIMPs = new Microsoft.Reporting.WinForms.ReportParameter("homeIMPs", homeIMP);
                var visitIMPs = new Microsoft.Reporting.WinForms.ReportParameter("visitIMPs", visitIMP);

                // In knockout sections the second total is a running match total. In other
                // sections it is the VP score. The "vpAndTotalIMP" label follows the same choice.
                Microsoft.Reporting.WinForms.ReportParameter totalIMPs;
                string HomeVp = "";
                string VisitVp = "";
                bool isHideTotalIMP = false;
                if (this.Param.SectionFormat == SectionFormatType.KnockOut)
                {
                    //设置主队或客队（VP & Total IMPs）
                    if (this.Param.TeamScoreMethod == TeamScoreMethodType.Board_A_Match)//变动分
                    {
                        // Running total = earlier total minus earlier penalties, plus this
                        // segment's score, plus carry-over, minus this segment's penalty. For
                        // example 40 - 2 + 15 + 3 - 1 = 55, printed as "55".
                        HomeVp = (BasicInfo.HomeTotalBAM - BasicInfo.HomeTotalPenaltyBAM
                            + Table.HomeBAMIMPs
                            + BasicInfo.HomeTotalCarryOverBAM - BasicInfo.HomePenaltyBAM).ToString("####0.##");
                        VisitVp = (BasicInfo.VisitingTotalBAM - BasicInfo.VisitingTotalPenaltyBAM + Table.VisitingBAMIMPs + BasicInfo.VisitingTotalCarryOverBAM - BasicInfo.VisitingPenaltyBAM).ToString("####0.##");

                        totalIMPs = new Microsoft.Reporting.WinForms.ReportParameter("vpAndTotalIMP", SelfPrintClient.App_LocalResources.ReportScoreCardString.TotalBAMIMPs);
                    }
                    else
                    {
                        // Same formula with the IMP fields. This segment's penalty is read from
                        // HomePenaltyVP and VisitingPenaltyVP.
                        HomeVp = (BasicInfo.HomeTotalIMP - BasicInfo.HomeTotalPenalty + Table.HomeIMPs + BasicInfo.HomeTotalCarryOver - BasicInfo.HomePenaltyVP).ToString("####0.##");

                        VisitVp = (BasicInfo.VisitingTotalIMP - BasicInfo.VisitingTotalPenalty + Table.VisitingIMPs + BasicInfo.VisitingTotalCarryOver - BasicInfo.VisitingPenaltyVP).ToString("####0.##");

                        totalIMPs = new ReportParameter("vpAndTotalIMP", SelfPrintClient.App_LocalResources.ReportScoreCardString.vpAndTotalIMP);
                    }
                    // Knockout sheets hide the running total only on the first segment when
                    // neither side has a carry-over of the kind in that total (board-a-match or
                    // IMP), because the total would then equal this segment's score and add nothing.
                    if (Param.SegNO == 1 && (Param.TeamScoreMethod == TeamScoreMethodType.Board_A_Match
                            ? BasicInfo.HomeTotalCarryOverBAM == 0 && BasicInfo.VisitingTotalCarryOverBAM == 0
                            : BasicInfo.HomeTotalCarryOver == 0 && BasicInfo.VisitingTotalCarryOver == 0))
                        isHideTotalIMP = true;
                }
                else
                {
                    //设置主队或客队（VP & Total IMPs）
                    if (this.Param.TeamScoreMethod == TeamScoreMethodType.Board_A_Match)
                    {
                        // Non-knockout board-a-match sheets hide the total column. HomeVp and
                        // VisitVp stay empty strings.
                        isHideTotalIMP = true;
                        totalIMPs = new ReportParameter("vpAndTotalIMP", SelfPrintClient.App_LocalResources.ReportScoreCardString.VP);
                    }
                    else
                    {
                        // VP values are formatted through the table's VP scale by
                        // SimpleVpScaleFactory, not with the fixed number format used for IMPs.
                        HomeVp = SimpleVpScaleFactory.ConvertVPtoString(Table.VpScale, Table.HomeVP);
                        VisitVp =  SimpleVpScaleFactory.ConvertVPtoString(Table.VpScale, Table.VisitingVP);

                        totalIMPs = new Microsoft.Reporting.WinForms.ReportParameter("vpAndTotalIMP", SelfPrintClient.App_LocalResources.ReportScoreCardString.VP);
                    }
                }

                //设置主队/客队（总分）
                var homeVP = new Microsoft.Reporting.WinForms.ReportParameter("homeVP", HomeVp);
                var visitVP = new Microsoft.Reporting.WinForms.ReportParameter("visitVP", VisitVp);
                // Sent as "True" or "False", the text of bool.ToString. The layout uses it to show
                // or hide the total column.
                var hiddenVPAndTotalIMP = new ReportParameter("hiddenVPAndTotalIMP", isHideTotalIMP.ToString());

                //设置表格上方的叙述
                var board = new Microsoft.Reporting.WinForms.ReportParameter("board", SelfPrintClient.App_LocalResources.ReportScoreCardString.board);
                var vul = new Microsoft.Reporting.WinForms.ReportParameter("vul", SelfPrintClient.App_LocalResources.ReportScoreCardString.vul);
                var decl = new Microsoft.Reporting.WinForms.ReportParameter("decl", SelfPrintClient.App_LocalResources.ReportScoreCardString.decl);
                var cont = new Microsoft.Reporting.WinForms.ReportParameter("cont", SelfPrintClient.App_LocalResources.ReportScoreCardString.cont);
                var result = new Microsoft.Reporting.WinForms.ReportParameter("result", SelfPrintClient.App_LocalResources.ReportScoreCardString.result);

                //设置表格下方的说明
                var openRoom = new Microsoft.Reporting.WinForms.ReportParameter("openRoom", SelfPrintClient.App_LocalResources.ReportScoreCardString.openRoom);//本队
                var closeRoom = new Microsoft.Reporting.WinForms.ReportParameter("closeRoom", SelfPrintClient.App_LocalResources.ReportScoreCardString.closeRoom);//对方
                // The total label switches to totalBAMs under board-a-match scoring and to
                // totalIMPs otherwise.
                var totalIMPAndVP = new Microsoft.Reporting.WinForms.ReportParameter("totalIMPs", this.Param.TeamScoreMethod == TeamScoreMethodType.Board_A_Match ? SelfPrintClient.App_LocalResources.ReportScoreCardString.totalBAMs : SelfPrintClient.App_LocalResources.ReportScoreCardString.totalIMPs);

                //设置叙述(记分人、主队、客队)
                var sign = new Microsoft.Reporting.WinForms.ReportParameter("sign", SelfPrintClient.App_LocalResources.ReportScoreCardString.sign);
                var homingTeam = new Microsoft.Reporting.WinForms.ReportParameter("homingTeam", SelfPrintClient.App_LocalResources.ReportScoreCardString.homeTeam);
                var visitingTeam = new Microsoft.Reporting.WinForms.ReportParameter("visitingTeam", SelfPrintClient.App_LocalResources.ReportScoreCardString.visitingTeam);

                //調整分、罚分设置
                string homeAdjText = "";
                string visitAdjText = "";
                string homePunishText = "";
                string visitPunishText = "";
                if (this.Param.TeamScoreMethod == TeamScoreMethodType.Board_A_Match)
                {
                    homeAdjText = this.BasicInfo.HomeAdjustBAM == 0 ? "" : this.BasicInfo.HomeAdjustBAM.ToString("####0.##");
                    visitAdjText = this.BasicInfo.VisitingAdjustBAM == 0 ? "" : this.BasicInfo.VisitingAdjustBAM.ToString("####0.##");
                    homePunishText = this.BasicInfo.HomePenaltyBAM == 0 ? "" : "-" + this.BasicInfo.HomePenaltyBAM.ToString("####0.##");
                    visitPunishText = this.BasicInfo.VisitingPenaltyBAM == 0 ? "" : "-" + this.BasicInfo.VisitingPenaltyBAM.ToString("####0.##");
                }
                else
                {
                    homeAdjText = this.BasicInfo.HomeAdjustIMP == 0 ? "" : this.BasicInfo.HomeAdjustIMP.ToString("####0.##");
                    visitAdjText = this.BasicInfo.VisitingAdjustIMP == 0 ? "" : this.BasicInfo.VisitingAdjustIMP.ToString("####0.##");
                    homePunishText = this.BasicInfo.HomePenaltyVP == 0 ? "" : "-" + this.BasicInfo.HomePenaltyVP.ToString("####0.##");
                    visitPunishText = this.BasicInfo.VisitingPenaltyVP == 0 ? "" : "-" + this.BasicInfo.VisitingPenaltyVP.ToString("####0.##");
                }
                ReportParameter homeAdj = new ReportParameter("homeAdj", homeAdjText);
                ReportParameter visitAdj = new ReportParameter("visitAdj", visitAdjText);
                ReportParameter homePunish = new ReportParameter("homePunish", homePunishText);
                ReportParameter visitPunish = new ReportParameter("visitPunish", visitPunishText);


                //变动分或调整分
                var adjust = new Microsoft.Reporting.WinForms.ReportParameter("adjust", this.Param.TeamScoreMethod == TeamScoreMethodType.Board_A_Match ? SelfPrintClient.App_LocalResources.ReportScoreCardString.AdjustBAM : SelfPrintClient.App_LocalResources.ReportScoreCardString.Adjust);
                //罚分
                string punishStr = "";
                // The penalty label is checked in order: board-a-match first, then knockout, then
                // the plain label. A board-a-match knockout section therefore gets PunishBAM.
                if (this.Param.TeamScoreMethod == TeamScoreMethodType.Board_A_Match)
                    punishStr = SelfPrintClient.App_LocalResources.ReportScoreCardString.PunishBAM;
                else if (this.Param.SectionFormat == SectionFormatType.KnockOut)
                    punishStr = SelfPrintClient.App_LocalResources.ReportScoreCardString.PunishIMP;
                else
                    punishStr = SelfPrintClient.App_LocalResources.ReportScoreCardString.Punish;

                var punish = new Microsoft.Reporting.WinForms.ReportParameter("punish", punishStr);

                // Any value whose trimmed text is "0" is cleared, so a zero prints as a blank
                // cell.
                string TP1 = "0";
                string TP2 = "0";
                if (TP1.Trim().Equals("0"))
                    TP1 = "";
                if (TP2.Trim().Equals("0"))
                    TP2 = "";
                var homeTP = new Microsoft.Reporting.WinForms.ReportParameter("homeTP", TP1);
                var visitTP = new Microsoft.Reporting.WinForms.ReportParameter("visitTP", TP2);
                // Sent as "1" for board-a-match scoring and "0" otherwise.
                int isBAM = this.Param.TeamScoreMethod == TeamScoreMethodType.Board_A_Match ? 1 : 0;
                var pIsBAM = new Microsoft.Reporting.WinForms.ReportParameter("isBoardAMatch", isBAM+"");

                // Every name set here must be declared in scorecard.rdlc. An undeclared name
                // throws, the catch logs it, and the parameters after it stay unset. The order
                // matters only in that sense.
                Report.SetParameters(tourObject);
                Report.SetParameters(sectionName);
                Report.SetParameters(sectionLetter);
                Report.SetParameters(reportHeader);
                Report.SetParameters(homeTeam);
                Report.SetParameters(homeTeamIndex);
                Report.SetParameters(visitTeamIndex);
                Report.SetParameters(visitTeam);
                Report.SetParameters(oN);
                Report.SetParameters(oS);
                Report.SetParameters(oE);
                Report.SetParameters(oW);
                Report.SetParameters(cN);
                Report.SetParameters(cS);
                Report.SetParameters(cE);
                Report.SetParameters(cW);
                Report.SetParameters(homeIMPs);
                Report.SetParameters(visitIMPs);
                Report.SetParameters(homeVP);
                Report.SetParameters(visitVP);
                Report.SetParameters(board);
                Report.SetParameters(vul);
                Report.SetParameters(decl);
                Report.SetParameters(cont);
                Report.SetParameters(result);
                Report.SetParameters(openRoom);
                Report.SetParameters(closeRoom);
                Report.SetParameters(totalIMPAndVP);
                Report.SetParameters(sign);
                Report.SetParameters(homingTeam);
                Report.SetParameters(visitingTeam);
                Report.SetParameters(homeAdj);
                Report.SetParameters(visitAdj);
                Report.SetParameters(homePunish);
                Report.SetParameters(visitPunish);
                Report.SetParameters(adjust);
                Report.SetParameters(punish);
                Report.SetParameters(homeTP);
                Report.SetParameters(visitTP);
                Report.SetParameters(totalIMPs);
                Report.SetParameters(hiddenVPAndTotalIMP);
                Report.SetParameters(pIsBAM);
            }
            catch (Exception ex)
            {
                // Logs the message and stack trace, then returns normally. The constructor still
                // completes, and Report is non-null but may be missing parameters.
                LogUtil.WriteLog(LogType.EXCEPTION, String.Format("{0}\r\n{1}", ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// The title joins item name and section name with two spaces. The name line reads pair
        /// number, "#", then each member's number and name, so pair 7 with members 101 A and 102 B
        /// gives "7#  101 A - 102 B".
        /// </summary>
        private void SetReportParameterPair()
        {
            try
            {
                string reportTitle = PairScoreSheet.ItemName + "  " + PairScoreSheet.SectionName;
                string reportName = PairScoreSheet.PairNO + "#  " + PairScoreSheet.MemberNO1 + " " + PairScoreSheet.MemberName1 + " - " + PairScoreSheet.MemberNO2 + " " + PairScoreSheet.MemberName2;

                var pTitle = new Microsoft.Reporting.WinForms.ReportParameter("pTitle", reportTitle);
                var pName = new Microsoft.Reporting.WinForms.ReportParameter("pName", reportName);

                // The remaining parameters are localized headings. Per-board values come from the
                // bound rows, not from parameters.
                var pRound = new Microsoft.Reporting.WinForms.ReportParameter("pRound", SelfPrintClient.App_LocalResources.ReportScoreCardString.roundShort);
                var pTable = new Microsoft.Reporting.WinForms.ReportParameter("pTable", SelfPrintClient.App_LocalResources.ReportScoreCardString.tableShort);

                var pAs = new Microsoft.Reporting.WinForms.ReportParameter("pAs", SelfPrintClient.App_LocalResources.ReportScoreCardString.position);
                var pOpp = new Microsoft.Reporting.WinForms.ReportParameter("pOpp", SelfPrintClient.App_LocalResources.ReportScoreCardString.opp);
                var pBoard = new Microsoft.Reporting.WinForms.ReportParameter("pBoard", SelfPrintClient.App_LocalResources.ReportScoreCardString.board);
                var pContract = new Microsoft.Reporting.WinForms.ReportParameter("pContract", SelfPrintClient.App_LocalResources.ReportScoreCardString.contract);
                var pLead = new Microsoft.Reporting.WinForms.ReportParameter("pLead", SelfPrintClient.App_LocalResources.ReportScoreCardString.LeadCard);
                var pResult = new Microsoft.Reporting.WinForms.ReportParameter("pResult", SelfPrintClient.App_LocalResources.ReportScoreCardString.result);
                var pOppName = new Microsoft.Reporting.WinForms.ReportParameter("pOppName", SelfPrintClient.App_LocalResources.ReportScoreCardString.oppName);

                Report.SetParameters(pTitle);
                Report.SetParameters(pName);
                Report.SetParameters(pRound);
                Report.SetParameters(pTable);
                Report.SetParameters(pAs);
                Report.SetParameters(pOpp);
                Report.SetParameters(pBoard);
                Report.SetParameters(pContract);
                Report.SetParameters(pLead);
                Report.SetParameters(pResult);
                Report.SetParameters(pOppName);
            }
            catch (Exception ex)
            {
                // Logs the exception and returns, leaving any later parameters unset.
                LogUtil.WriteLog(LogType.EXCEPTION, String.Format("{0}\r\n{1}", ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Header values come from Param and Tourname. Everything else is localized headings for
        /// the board-a-match layout.
        /// </summary>
        private void SetReportParameterBAM()
        {
            try
            {
                var pTournamentName = new ReportParameter("TournamentName", Tourname);
                var pSectionName = new ReportParameter("SectionName", Param.SectionName);
                // TeamNO is converted to text because these parameters take strings.
                var pTeamNO = new ReportParameter("TeamNO", Param.TeamNO.ToString());
                var pTeamName = new ReportParameter("TeamName", Param.TeamName);
                var pRound = new ReportParameter("Round", SelfPrintClient.App_LocalResources.ReportScoreCardString.roundShort);
                var pTableNO = new ReportParameter("TableNO", SelfPrintClient.App_LocalResources.ReportScoreCardString.tableShort);
                var pBoardNO = new ReportParameter("BoardNO", SelfPrintClient.App_LocalResources.ReportScoreCardString.board);
                var pOpenRoom = new ReportParameter("OpenRoom", SelfPrintClient.App_LocalResources.ReportScoreCardString.openRoom);
                var pClosedRoom = new ReportParameter("ClosedRoom", SelfPrintClient.App_LocalResources.ReportScoreCardString.closeRoom);
                var pBAMScore = new ReportParameter("BAMScore", SelfPrintClient.App_LocalResources.ReportScoreCardString.BAMScore);
                var pOpponent = new ReportParameter("Opponent", SelfPrintClient.App_LocalResources.ReportScoreCardString.opp);

                Report.SetParameters(pTournamentName);
                Report.SetParameters(pSectionName);
                Report.SetParameters(pTeamNO);
                Report.SetParameters(pTeamName);
                Report.SetParameters(pRound);
                Report.SetParameters(pTableNO);
                Report.SetParameters(pBoardNO);
                Report.SetParameters(pOpenRoom);
                Report.SetParameters(pClosedRoom);
                Report.SetParameters(pBAMScore);
                Report.SetParameters(pOpponent);
            }
            catch (Exception ex)
            {
                // Logs the exception and returns. The report keeps whatever parameters were set
                // before the failure.
                LogUtil.WriteLog(LogType.EXCEPTION, String.Format("{0}\r\n{1}", ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// AutoPrint 根据参数打印计分表
        /// </summary>
        /// <returns></returns>
        public static bool PrintScoreSheet(string language,out string message,out Brush labelColor)
        {
            // Test print. It uses test parameters, a test table and test basic info from
            // WebServiceUtil, and builds through the private constructor. Gold marks success or a
            // notice, and red marks a lookup or build error.
            labelColor = Brushes.Gold;
            message = "";
            ScoreSheetParam testParam = WebServiceUtil.GetTestParam();
            BridgeTable testTable = WebServiceUtil.GetTestTable();
            TableBasicInfo testTableBasicInfo = WebServiceUtil.GetTestTableBasicInfo();
            // A missing table or basic info ends the run with SelectError before any report is
            // built. The test parameters are not checked here.
            if (testTable == null || testTableBasicInfo == null)
            {
                message = SelfPrintClient.App_LocalResources.MainStr.SelectError;
                labelColor = Brushes.Red;
                return false;
            }
            //test tourname
            ScoreSheet testScoreSheet = new ScoreSheet(testParam, testTable, testTableBasicInfo);
            // A sheet without a Report is reported as ProcessError and nothing is printed.
            if (testScoreSheet == null || testScoreSheet.Report == null)
            {
                message = SelfPrintClient.App_LocalResources.MainStr.ProcessError;
                labelColor = Brushes.Red;
                return false;
            }
            // Success is reported once PrintReport returns. No result from the printer is checked.
            Printer.GetPrinter().PrintReport(testScoreSheet.Report);
            message = SelfPrintClient.App_LocalResources.MainStr.PrintScoreCardComplete;
            labelColor = Brushes.Gold;
            return true;
        }

        /// <summary>
        /// WindowsApp PrintScoreSheet 根据参数打印计分表
        /// </summary>
        /// <returns></returns>
        public static bool PrintScoreSheet(ScoreSheetParam param,string tourname, string language, out string message,out Brush labelColor,out bool printHand)
        {
            // Every out parameter is assigned before any return. printHand comes from the web
            // service call, and message from whichever branch returns.
            labelColor = Brushes.Gold;
            //提前判断是否应该打印 
            int finishCount;
            bool isMax;
            int maxPrintCount, printCount;
            // One call returns the expected board count, or null when the lookup fails. Its out
            // parameters give the finished count, printHand, isMax (which gates the print-count
            // check), the prints so far and the print limit.
            int? number = WebServiceUtil.GetFinishBoardNumber(param.SectionID, param.RoundNO, param.SegNO, param.TableNO, param.IsHomeTeam, out finishCount, out printHand, out isMax, out printCount, out maxPrintCount);
            // A null count means the lookup failed. It is reported as SelectError in red.
            if (!number.HasValue)
            {
                message = SelfPrintClient.App_LocalResources.MainStr.SelectError;
                labelColor = Brushes.Red;
                return false;
            }
            // A print is refused until every board is finished. The message reports the boards
            // not yet played, number - finishCount: with 12 expected and 9 finished it shows 3.
            if (finishCount != number)
            {
                message = SelfPrintClient.App_LocalResources.MainStr.Have + (number - finishCount) + SelfPrintClient.App_LocalResources.MainStr.NotPlay;
                labelColor = Brushes.Gold;
                return false;
            }
            //满了 并且大于最大打印次数
            if (isMax && printCount >= maxPrintCount)
            {
                message= SelfPrintClient.App_LocalResources.MainStr.MaxPrintCount.Replace("&&", maxPrintCount.ToString());
                labelColor = Brushes.Gold;
                return false;
            }

            // Table data is fetched only after every check has passed.
            BridgeTable table = WebServiceUtil.GetTable(param.SectionID, param.RoundNO, param.SegNO, param.TableNO);
            TableBasicInfo tableBasicInfo = WebServiceUtil.GetTableBasicInfo(param.SectionID, param.RoundNO, param.SegNO, param.TableNO);
            if (table == null || tableBasicInfo == null)
            {
                message =  SelfPrintClient.App_LocalResources.MainStr.SelectError;
                labelColor = Brushes.Red;
                return false;
            }
            // The public constructor passes adjustments that match the scoring method before
            // building the report.
            ScoreSheet scoreSheet = new ScoreSheet(param,tourname ,table, tableBasicInfo, language);
            if (scoreSheet == null || scoreSheet.Report == null)
            {
                message = SelfPrintClient.App_LocalResources.MainStr.ProcessError;
                labelColor = Brushes.Red;
                return false;
            }
            Printer.GetPrinter().PrintReport(scoreSheet.Report);
            message = SelfPrintClient.App_LocalResources.MainStr.PrintScoreCardComplete;
            labelColor = Brushes.Gold;
            // The print counter is raised after printing. If counting fails, it is logged under
            // LogType.WEB and the method still returns true, because the sheet has already
            // printed.
            bool isAddSuccess = WebServiceUtil.PrintCountAdd(param.SectionID, param.RoundNO, param.SegNO, param.TableNO, param.IsHomeTeam);
            if (!isAddSuccess)
            {
                LogUtil.WriteLog(LogType.WEB, string.Format("counting print copies failed : Section={0},Round={1},Seg={2},Table={3},HomeTeam={4}", param.SectionID, param.RoundNO, param.SegNO, param.TableNO, param.IsHomeTeam));
            }
            return true;
        }

        /// <summary>
        /// Pair print. It runs the same checks as PrintScoreSheet, but the lookups are keyed by
        /// SectionID, PairPrintRounds and TeamNO. It makes no PrintCountAdd call after printing.
        /// </summary>
        public static bool PrintScoreSheetPair(ScoreSheetParam param, string tourname, string language, out string message, out Brush labelColor,out bool printHand)
        {
            labelColor = Brushes.Gold;
            //提前判断是否应该打印 
            int finishCount;
            bool isMax;
            int maxPrintCount, printCount;
            // Returns the expected board count, or null on failure. The out parameters mean the
            // same as in PrintScoreSheet.
            int? number = WebServiceUtil.GetFinishBoardNumberPair(param.SectionID, param.PairPrintRounds, param.TeamNO, out finishCount, out printHand, out isMax, out printCount, out maxPrintCount);
            if (!number.HasValue)
            {
                message = SelfPrintClient.App_LocalResources.MainStr.SelectError;
                labelColor = Brushes.Red;
                return false;
            }
            if (finishCount != number)
            {
                // Same unplayed-board message: 12 expected and 9 finished shows 3.
                message = SelfPrintClient.App_LocalResources.MainStr.Have + (number - finishCount) + SelfPrintClient.App_LocalResources.MainStr.NotPlay;
                labelColor = Brushes.Gold;
                return false;
            }
            //满了 并且大于最大打印次数
            if (isMax && printCount >= maxPrintCount)
            {
                message= SelfPrintClient.App_LocalResources.MainStr.MaxPrintCount.Replace("&&", maxPrintCount.ToString());
                labelColor = Brushes.Gold;
                return false;
            }

            // The sheet is fetched only after the count checks pass. A null sheet is reported as
            // SelectError.
            PairScoreSheet pairScoreSheet = WebServiceUtil.GetPairScoreSheet(param.SectionID, param.PairPrintRounds, param.TeamNO);
            if (pairScoreSheet == null)
            {
                message = SelfPrintClient.App_LocalResources.MainStr.SelectError;
                labelColor = Brushes.Red;
                return false;
            }
            ScoreSheet scoreSheet = new ScoreSheet(param, tourname, pairScoreSheet, language);
            if (scoreSheet == null || scoreSheet.Report == null)
            {
                message = SelfPrintClient.App_LocalResources.MainStr.ProcessError;
                labelColor = Brushes.Red;
                return false;
            }
            // Prints and reports success without changing the print count.
            Printer.GetPrinter().PrintReport(scoreSheet.Report);
            message = SelfPrintClient.App_LocalResources.MainStr.PrintScoreCardComplete;
            labelColor = Brushes.Gold;
            return true;
        }

        /// <summary>
        /// Board-a-match print. It runs the same checks, with a knockout flag added to both web
        /// service lookups.
        /// </summary>
        public static bool PrintScoreSheetBAM(ScoreSheetParam param, string tourname, string language, out string message, out Brush labelColor, out bool printHand)
        {
            labelColor = Brushes.Gold;
            //提前判断是否应该打印 
            int finishCount;
            bool isMax;
            int maxPrintCount, printCount;
            // Computed once, so the board-count lookup and the sheet lookup receive the same flag.
            bool isKnockOut = param.SectionFormat == SectionFormatType.KnockOut;
            int? number = WebServiceUtil.GetFinishBoardNumberBAM(param.SectionID, isKnockOut, param.PairPrintRounds, param.TeamNO, out finishCount, out printHand, out isMax, out printCount, out maxPrintCount);
            if (!number.HasValue)
            {
                message = SelfPrintClient.App_LocalResources.MainStr.SelectError;
                labelColor = Brushes.Red;
                return false;
            }
            if (finishCount != number)
            {
                // Same unplayed-board message as the other print methods, built from number -
                // finishCount.
                message = SelfPrintClient.App_LocalResources.MainStr.Have + (number - finishCount) + SelfPrintClient.App_LocalResources.MainStr.NotPlay;
                labelColor = Brushes.Gold;
                return false;
            }
            //满了 并且大于最大打印次数
            if (isMax && printCount >= maxPrintCount)
            {
                message= SelfPrintClient.App_LocalResources.MainStr.MaxPrintCount.Replace("&&", maxPrintCount.ToString());
                labelColor = Brushes.Gold;
                return false;
            }

            List<BAMScoreSheet> scoreSheets = WebServiceUtil.GetBAMScoreSheet(param.SectionID, isKnockOut, param.PairPrintRounds, param.TeamNO);
            // A null list is an error. An empty list passes this check and goes on to the report.
            if (scoreSheets == null)
            {
                message = SelfPrintClient.App_LocalResources.MainStr.SelectError;
                labelColor = Brushes.Red;
                return false;
            }

            ScoreSheet scoreSheet = new ScoreSheet(param, tourname, scoreSheets, language);
            if (scoreSheet == null || scoreSheet.Report == null)
            {
                message = SelfPrintClient.App_LocalResources.MainStr.ProcessError;
                labelColor = Brushes.Red;
                return false;
            }

            // Prints and returns true. No PrintCountAdd call follows on this path.
            Printer.GetPrinter().PrintReport(scoreSheet.Report);
            message = SelfPrintClient.App_LocalResources.MainStr.PrintScoreCardComplete;
            labelColor = Brushes.Gold;
            return true;
        }
    }
}
