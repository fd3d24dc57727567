/*
 * Turns entries typed into txtTeamID into printed score sheets and reports progress on the
 * lTeamName, lScoreCard and lHand labels. Return adds the entry to PrintTeams, and Consume hands
 * the oldest entry to bgWorker when it is idle. The worker validates the entry, asks the server
 * for sheet parameters and prints each sheet. bgWorker_RunWorkerCompleted calls Consume again, so
 * entries run one at a time in keyed order. Other keys switch full screen, delete hand files, open
 * the settings or about dialog, queue a test print, or quit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Media;
using System.Collections.Generic;

using Model = SelfPrintClient.Model;

namespace SelfPrintClient
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        #region PROPERTIES
        /// <summary>
        /// Either value can be null when the server could not be reached. ConnectToServer replaces
        /// both after the settings dialog closes, even if the new connection fails.
        /// </summary>
        public Model.TourInfo Tour { get; set; }
        public Model.DataSetting Setting { get; set; }
        #endregion

        #region BACKGROUNDWORKER
        private System.ComponentModel.BackgroundWorker bgWorker = new System.ComponentModel.BackgroundWorker();
        /// <summary>
        /// Entries waiting for bgWorker, oldest first: the trimmed txtTeamID text, or PrintTestStr
        /// for a test print. It is touched only on the UI thread, by the key handler and by
        /// Consume.
        /// </summary>
        private List<string> PrintTeams = new List<string>();
        /// <summary>
        /// Marker queued by the P key; bgWorker_DoWork sends it to SendPrintTest instead of
        /// SendPrint.
        /// </summary>
        private static readonly string PrintTestStr = "PrintTest";

        #endregion

        #region CONSTRUCT

        /// <summary>
        /// Tour and Setting are stored before SetTitleAndLanguage reads them. The worker handlers
        /// are attached once here, and the worker itself starts only from Consume.
        /// </summary>
        public MainWindow(Model.TourInfo tourInfo, Model.DataSetting setting)
        {
            Tour = tourInfo;
            Setting = setting;

            InitializeComponent();
            this.Topmost = true;

            Model.AssemblyUtil.SetWindowTitle(this, App_LocalResources.MainStr.MainTitle);

            SetTitleAndLanguage();

            bgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(bgWorker_DoWork);
            bgWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(bgWorker_RunWorkerCompleted);
        }

        #endregion

        #region FUNCTION

        /// <summary>
        /// Appends the tour name to the current title, so a title "Main" and a tour "Open" give
        /// "Main - Open". It then switches this thread's UI culture to Setting.Language, so the
        /// lTitle and lGuide texts read next come from that language's resources.
        /// </summary>
        private void SetTitleAndLanguage()
        {
            if (Tour != null)
                this.Title = string.Format("{0} - {1}", this.Title, Tour.Tourname);

            // new CultureInfo throws if Language is null or is not a known culture name.
            if (Setting != null)
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(Setting.Language);

            this.lTitle.Content = App_LocalResources.MainStr.MainTitle;
     
            this.lGuide.Content = App_LocalResources.MainStr.Guide;

            this.txtTeamID.Focus();
        }

        /// <summary>
        /// Runs on the UI thread after the settings dialog returns OK, so the window waits for the
        /// server call to return. Tour and Setting are overwritten with whatever comes back, null
        /// included.
        /// </summary>
        private void ConnectToServer()
        {
            Model.TourInfo tour = null;
            Model.DataSetting setting = null;

            bool connectSuccess = Model.WebServiceUtil.ConnectToServer(out tour, out setting);

            this.Tour = tour;
            this.Setting = setting;

            if(connectSuccess)
                MessageBox.Show(App_LocalResources.MainStr.Success, "", MessageBoxButton.OK, MessageBoxImage.Information);
            else
                MessageBox.Show(App_LocalResources.MainStr.UnConnect, "", MessageBoxButton.OK, MessageBoxImage.Warning);

            // The title is set afresh, so SetTitleAndLanguage adds only the current tour name.
            Model.AssemblyUtil.SetWindowTitle(this, App_LocalResources.MainStr.MainTitle);
            SetTitleAndLanguage();
        }

        #endregion

        #region BACKGROUNDWORKER METHODS
        /// <summary>
        /// Runs on a worker thread with the queue entry as e.Argument, so every label change goes
        /// through SetLabelContentAndColor. Clearing the three labels first removes what the
        /// previous entry left. An exception thrown here reaches bgWorker_RunWorkerCompleted as
        /// e.Error.
        /// </summary>
        private void bgWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            SetLabelContentAndColor(lTeamName, "", Brushes.White);
            SetLabelContentAndColor(lScoreCard, "", Brushes.Gold);
            SetLabelContentAndColor(lHand, "", Brushes.Gold);

            string teamid = e.Argument.ToString();
            if (teamid == PrintTestStr)
                SendPrintTest();
            else
                SendPrint(teamid);
        }
        /// <summary>
        /// After a cancel, the rest of the queue waits until the next Return or P key calls
        /// Consume. An error is logged and shown, and the queue goes on.
        /// </summary>
        private void bgWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled == true)
            {
                return;
            }
            else if (e.Error != null)
            {
                // This runs on the UI thread; the message and stack trace are logged, and
                // lScoreCard turns red.
                PrimeLog.LogUtil.WriteLog(PrimeLog.LogType.error, string.Format("{0}\r\n{1}", e.Error.Message, e.Error.StackTrace));
                SetLabelContentAndColor(this.lScoreCard, App_LocalResources.MainStr.ProcessError, Brushes.Red);
            }

            // By the time this handler runs, the worker is no longer busy, so Consume can start
            // the next entry right away.
            Consume();
        }
        #endregion

        #region BACKGROUNDWORKER METHODS
        /// <summary>
        /// Starts at most one entry. While the worker is busy, entries stay in PrintTeams, so
        /// pressing Return three times quickly gives three runs in sequence.
        /// </summary>
        private void Consume()
        {
            if(!bgWorker.IsBusy && PrintTeams.Count > 0)
            {
                string teamID = this.PrintTeams[0];
                // Remove drops the first equal item, which is index 0 even with duplicates; for
                // example, ["12345","12345"] leaves one "12345" queued.
                this.PrintTeams.Remove(teamID);
                try
                {
                    // The entry has already left the queue, so if RunWorkerAsync throws, the entry
                    // is logged and dropped rather than retried.
                    bgWorker.RunWorkerAsync(teamID);
                }
                catch (Exception ex)
                {
                    PrimeLog.LogUtil.WriteLog(PrimeLog.LogType.error, string.Format("{0}\r\n{1}", ex.Message, ex.StackTrace));
                }
            }
        }
        #endregion

        #region Validate Enter

        /// <summary>
        /// Splits an entry into a request parameter and its type, and writes the reason for any
        /// rejection to lScoreCard. A leading T or t marks a team ID: "T12" gives "12" as TeamID,
        /// while "T" alone fails int parsing and shows BarCodeError. Any other entry is a member
        /// number that must parse as an int and be 5 or 6 characters long: "012345" passes with its
        /// leading zero kept, and "1234" shows PleaseEnterMemberNO. Blank input only clears the
        /// labels.
        /// </summary>
        private bool ValidateEnter(string input, out string param, out Model.RequestParamType pType)
        {
            // The out parameters get defaults first because every return path must assign them.
            param = "";
            pType = Model.RequestParamType.MemberNO;

            if(input.Trim().Length == 0)
            {
                SetLabelContentAndColor(this.lScoreCard, "", Brushes.Gold);
                SetLabelContentAndColor(this.lHand, "", Brushes.Gold);

                return false;
            }
            else
            {
                string first = input.Trim().Substring(0, 1);
                if (first.ToUpper().Equals("T"))
                {
                    param = input.Trim().Substring(1, input.Trim().Length - 1);
                    pType = Model.RequestParamType.TeamID;

                    int num = 0;
                    if (!int.TryParse(param, out num))
                    {
                        SetLabelContentAndColor(this.lScoreCard, App_LocalResources.MainStr.BarCodeError, Brushes.Gold);
                        SetLabelContentAndColor(this.lHand, "", Brushes.Gold);

                        return false;
                    }

                }
                else
                {
                    param = input.Trim();
                    pType = Model.RequestParamType.MemberNO;

                    int num = 0;
                    if (!int.TryParse(param, out num) || param.Length < 5 || param.Length > 6)
                    {
                        SetLabelContentAndColor(this.lScoreCard, App_LocalResources.MainStr.PleaseEnterMemberNO, Brushes.Gold);
                        SetLabelContentAndColor(this.lHand, "", Brushes.Gold);
                     
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Builds the board-a-match text: the team name, then a segment range for knockout or a
        /// round range otherwise, then the time span. The range takes the first and last list items
        /// as given, so [3,4,5] gives SegPre + "3~5" + SegNext, and a single item shows no tilde.
        /// With an empty list the indexing fails, and the worker reports ProcessError.
        /// </summary>
        private void SetPrintDisplayInfoBAM(Model.ScoreSheetParam p)
        {
            string displayInfo = p.TeamName + "  ";
 
            if (p.SectionFormat == Model.SectionFormatType.KnockOut)
            {
                if (p.PairPrintRounds.Count == 1)
                    displayInfo = displayInfo + App_LocalResources.MainStr.SegPre + p.PairPrintRounds[0] + App_LocalResources.MainStr.SegNext;
                else
                    displayInfo = displayInfo + App_LocalResources.MainStr.SegPre + p.PairPrintRounds[0] + "~" + p.PairPrintRounds[p.PairPrintRounds.Count - 1] + App_LocalResources.MainStr.SegNext;

            }
            else
            {
                if (p.PairPrintRounds.Count == 1)
                    displayInfo = displayInfo + App_LocalResources.MainStr.RoundPre + p.PairPrintRounds[0] + App_LocalResources.MainStr.RoundNext;
                else
                    displayInfo = displayInfo + App_LocalResources.MainStr.RoundPre + p.PairPrintRounds[0] + "~" + p.PairPrintRounds[p.PairPrintRounds.Count - 1] + App_LocalResources.MainStr.RoundNext;
     
            }

            displayInfo = displayInfo + p.StartTime.ToString("HH:mm") + "-" + p.EndTime.ToString("HH:mm");

            SetLabelContentAndColor(this.lTeamName, displayInfo, Brushes.White);
        }

        /// <summary>
        /// The round shows unless HiddenRound is set, and the segment shows only when SegNO is
        /// non-zero. For example, round 2 with SegNO 0 gives the name, RoundPre + "2" + RoundNext,
        /// then "09:00-10:30".
        /// </summary>
        private void SetPrintDisplayInfoTeam(Model.ScoreSheetParam p)
        {
            string displayInfo = p.TeamName + "  ";

            if (p.HiddenRound == false)
            {
                displayInfo = displayInfo + App_LocalResources.MainStr.RoundPre + p.RoundNO + App_LocalResources.MainStr.RoundNext;
            }

            if (p.SegNO != 0)
            {
                displayInfo = displayInfo + App_LocalResources.MainStr.SegPre + p.SegNO + App_LocalResources.MainStr.SegNext;
            }

            displayInfo = displayInfo + p.StartTime.ToString("HH:mm") + "-" + p.EndTime.ToString("HH:mm");

            SetLabelContentAndColor(this.lTeamName, displayInfo, Brushes.White);
        }

        private void SetPrintDisplayInfoPair(Model.ScoreSheetParam p)
        {
            string displayInfo = p.SectionName + " " + p.TeamName + "  ";

            displayInfo = displayInfo + p.StartTime.ToString("HH:mm") + "-" + p.EndTime.ToString("HH:mm");

            SetLabelContentAndColor(this.lTeamName, displayInfo, Brushes.White);
        }

        /// <summary>
        /// Uses the same branches as PrintScoreSheet. A format other than Team, KnockOut, SwissTeam
        /// or Pair leaves lTeamName blank, as bgWorker_DoWork cleared it.
        /// </summary>
        private void SetPrintDisplayInfo(Model.ScoreSheetParam p)
        {
            if (p.SectionFormat == Model.SectionFormatType.Team || 
                p.SectionFormat == Model.SectionFormatType.KnockOut ||
                p.SectionFormat == Model.SectionFormatType.SwissTeam)
            {
                if (p.TeamScoreMethod == Model.TeamScoreMethodType.Board_A_Match)
                {
                    SetPrintDisplayInfoBAM(p);
                }
                else
                {
                    SetPrintDisplayInfoTeam(p);
                }
            }

            else if (p.SectionFormat == Model.SectionFormatType.Pair)
            {
                SetPrintDisplayInfoPair(p);
            }

        }


        #endregion

        #region Send Print
        /// <summary>
        /// The culture set in SetTitleAndLanguage applies only to the UI thread, so it is set again
        /// on this worker thread before the resource texts below are read. A rejected entry ends
        /// the run with ValidateEnter's message still showing.
        /// </summary>
        private void SendPrint(string input)
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(Setting.Language);

            string param; Model.RequestParamType pType;
            if (!ValidateEnter(input, out param, out pType))
            {
                return;
            }

            SetLabelContentAndColor(this.lScoreCard, App_LocalResources.MainStr.SendRequest, Brushes.Gold);

            //Connect To Server..
            List<Model.ScoreSheetParam> ScoreSheetParams = Model.WebServiceUtil.GetScoreSheetParam(param, pType);

            // A null list and an empty list are treated alike, as nothing to print.
            if (ScoreSheetParams == null || ScoreSheetParams.Count == 0)
            {
                SetLabelContentAndColor(this.lScoreCard, App_LocalResources.MainStr.NoScoreCardPrint, Brushes.Gold);
            }
            else
            {
                // Every sheet writes to the same labels, so after several sheets only the last
                // sheet's team, result and hand status stay visible.
                foreach (Model.ScoreSheetParam p in ScoreSheetParams)
                {
                    SetPrintDisplayInfo(p);

                    SetLabelContentAndColor(this.lScoreCard, App_LocalResources.MainStr.PrintingScoreCard, Brushes.Gold);

                    bool isPrintHand = false;
                    string scoreSheetMessage;
                    Brush labelColor;
                    bool successScoreCard = false;
                    PrintScoreSheet(p, out successScoreCard, out scoreSheetMessage, out isPrintHand, out labelColor);

                    // Hand printing follows only a sheet that printed successfully and asked for
                    // it; otherwise lHand is cleared.
                    if (successScoreCard && isPrintHand)
                        PrintHand(p);
                    else
                        SetLabelContentAndColor(this.lHand, "", Brushes.Gold);

                }
            }
        }

        /// <summary>
        /// Skips validation and the server request and prints through the ScoreSheet overload that
        /// takes only the language. If Setting is null, the first line throws and the worker
        /// reports ProcessError.
        /// </summary>
        private void SendPrintTest()
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(Setting.Language);

            SetLabelContentAndColor(this.lScoreCard, App_LocalResources.MainStr.SendRequest, Brushes.Gold);
            SetLabelContentAndColor(this.lScoreCard, App_LocalResources.MainStr.PrintingScoreCard, Brushes.Gold);

            string message;
            Brush labelColor;
            Model.ScoreSheet.PrintScoreSheet(this.Setting.Language, out message, out labelColor);
            SetLabelContentAndColor(this.lScoreCard, message, labelColor);
        }
        #endregion

        #region Print

        /// <summary>
        /// Picks the ScoreSheet printer by section format and, for team formats, by score method.
        /// For any other format the outputs keep their defaults, so nothing counts as printed and
        /// lScoreCard still reads PrintingScoreCard.
        /// </summary>
        private void PrintScoreSheet(Model.ScoreSheetParam p, 
            out bool successScoreCard, 
            out string scoreSheetMessage,
            out bool isPrintHand, 
            out Brush labelColor)
        {
            successScoreCard = false;
            scoreSheetMessage = "";
            isPrintHand = false;
            labelColor = Brushes.White;
            
            if (p.SectionFormat == Model.SectionFormatType.Team || 
                p.SectionFormat == Model.SectionFormatType.KnockOut ||
                p.SectionFormat == Model.SectionFormatType.SwissTeam)
            {
                if (p.TeamScoreMethod == Model.TeamScoreMethodType.Board_A_Match)
                {
                    successScoreCard = Model.ScoreSheet.PrintScoreSheetBAM(p, Tour.Tourname, this.Setting.Language, out scoreSheetMessage, out labelColor, out isPrintHand);
                }
                else
                {
                    successScoreCard = Model.ScoreSheet.PrintScoreSheet(p, Tour.Tourname, this.Setting.Language, out scoreSheetMessage, out labelColor, out isPrintHand);
                }

                SetLabelContentAndColor(this.lScoreCard, scoreSheetMessage, labelColor);
            }
            else if(p.SectionFormat == Model.SectionFormatType.Pair)
            {
                successScoreCard = Model.ScoreSheet.PrintScoreSheetPair(p, Tour.Tourname, this.Setting.Language, out scoreSheetMessage, out labelColor, out isPrintHand);
                SetLabelContentAndColor(this.lScoreCard, scoreSheetMessage, labelColor);
            }
        }

        #endregion

        #region Handling

        private void PrintHand(Model.ScoreSheetParam p)
        {
            SetLabelContentAndColor(this.lHand, App_LocalResources.MainStr.PrintingHand, Brushes.Gold);
        }

        #endregion

        #region txtTeamID KeyDown
        /// <summary>
        /// Digits and T are left unhandled so they can make up the entry. The listed letters and
        /// Escape run commands, and every other key, Backspace included, is marked handled.
        /// </summary>
        private void txtTeamID_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.NumPad0:
                case Key.NumPad1:
                case Key.NumPad2:
                case Key.NumPad3:
                case Key.NumPad4:
                case Key.NumPad5:
                case Key.NumPad6:
                case Key.NumPad7:
                case Key.NumPad8:
                case Key.NumPad9:
                case Key.D0:
                case Key.D1:
                case Key.D2:
                case Key.D3:
                case Key.D4:
                case Key.D5:
                case Key.D6:
                case Key.D7:
                case Key.D8:
                case Key.D9:
                case Key.T:
                    break;
                case Key.Return:
                    // The box is emptied at once, so the next entry can be keyed while this one
                    // waits or prints. A blank entry is still queued, and ValidateEnter later just
                    // clears the labels.
                    string input = this.txtTeamID.Text.Trim();
                    this.txtTeamID.Text = "";
    
                    this.PrintTeams.Add(input);

                    Consume();
          
                    this.txtTeamID.Focus();
                    break;
                case Key.F:
                    FullScreen();
                    e.Handled = true;
                    break;
                case Key.Escape:
                    ExitFullScreen();
                    e.Handled = true;
                    break;
                case Key.C:
                    ClearHandPdf();
                    e.Handled = true;
                    break;
                case Key.Q:
                    ClearHandPdf();
                    this.Close();
                    break;
                case Key.S:
                    e.Handled = true;
                    ServerSettingWindow serverSetting = new ServerSettingWindow();
                    bool? result = serverSetting.ShowDialog();
                    // A true result means SaveSetting succeeded in the dialog, so the server is
                    // contacted again with the new address.
                    if (result != null && result.Value == true)
                        ConnectToServer();
                    break;
                case Key.P:
                    e.Handled = true;
                    this.txtTeamID.Text = "";
                    // The test print goes behind any waiting entries instead of printing at once.
                    this.PrintTeams.Add(PrintTestStr);
                    Consume();
                    this.txtTeamID.Focus();
                    break;
                case Key.A:
                    e.Handled = true;
                    AboutWindow aboutWindow = new AboutWindow();
                    aboutWindow.ShowDialog();
                    break;
                default:
                    e.Handled = true;
                    break;
            }
        }
        #endregion

        #region View Windows
        /// <summary>
        /// Topmost is set again here because ExitFullScreen turns it off.
        /// </summary>
        private void FullScreen()
        {
            this.WindowState = System.Windows.WindowState.Maximized;
            this.WindowStyle = System.Windows.WindowStyle.None;
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            this.Topmost = true;
            this.Height = System.Windows.SystemParameters.PrimaryScreenHeight;
            this.Hide();
            this.Show();		// needed for "Topmost to work and the window to show above the taskbar"
        }
        /// <summary>
        /// After Escape, the window stays non-topmost until F is pressed, even though the
        /// constructor made it topmost. The height returns to a fixed 600.
        /// </summary>
        private void ExitFullScreen()
        {
            this.WindowState = System.Windows.WindowState.Normal;
            this.WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
            this.ResizeMode = System.Windows.ResizeMode.CanResize;
            this.Topmost = false;
            this.Height = 600;
        }
        #endregion

        #region Tools

        /// <summary>
        /// Dispatcher.Invoke runs the update on the UI thread and waits for it, so the worker moves
        /// on only after the label has changed. The shared Brushes values are frozen, so they can
        /// be passed across threads.
        /// </summary>
        private void SetLabelContentAndColor(Label label, string content, Brush brush)
        {
            this.Dispatcher.Invoke(
                new Action(() =>
                {
                    label.Content = content;
                    label.Foreground = brush;
                })
            );

        }

        /// <summary>
        /// Empties the in-memory Model.Hand.LoadHands list, then deletes each file directly inside
        /// Model.Hand.HandFileDirectory. An IOException, including one for a missing directory,
        /// stops the loop, so later files remain; it is logged as a warning.
        /// </summary>
        private void ClearHandPdf()
        {
            Model.Hand.LoadHands.Clear();

            try
            {
                string[] files = System.IO.Directory.GetFiles(Model.Hand.HandFileDirectory);
                foreach (string file in files)
                {
                    System.IO.File.Delete(file);
                }
            }
            catch (System.IO.IOException ex)
            {
                PrimeLog.LogUtil.WriteLog(PrimeLog.LogType.warn, string.Format("{0}\r\n{1}", ex.Message, ex.StackTrace));
            }
        }
        #endregion
    }
}
