/*
 * Shows a loading window while a background worker reaches the server, then opens MainWindow with
 * the results and closes itself. The constructor starts the worker at once. DoWork waits half a
 * second, calls Model.WebServiceUtil.ConnectToServer and stores the tour, setting and success flag
 * in private properties. RunWorkerCompleted reads those properties only after DoWork has finished,
 * warns on failure, and opens MainWindow either way.
 */
using System.Windows;

namespace SelfPrintClient
{
    /// <summary>
    /// LoadWindow.xaml 的互動邏輯
    /// </summary>
    public partial class LoadWindow : Window
    {
        #region PROPERTIES
        private Model.TourInfo Tour { get; set; }
        private Model.DataSetting Setting { get; set; }
        private bool ConnectSuccess { get; set; }
        #endregion

        #region BACKGROUNDWORKER
        private System.ComponentModel.BackgroundWorker bg_Load = new System.ComponentModel.BackgroundWorker();
        #endregion

        public LoadWindow()
        {
            InitializeComponent();

            bg_Load.WorkerSupportsCancellation = true;
            bg_Load.DoWork += new System.ComponentModel.DoWorkEventHandler(bg_Load_DoWork);
            bg_Load.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(bg_Load_RunWorkerCompleted);

            bg_Load.RunWorkerAsync();
        }

        #region BACKGROUNDWORKER METHODS
        private void bg_Load_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            System.Threading.Thread.Sleep(500);

            Model.TourInfo tour = null;
            Model.DataSetting setting = null;

            bool connectSuccess = Model.WebServiceUtil.ConnectToServer(out tour, out setting);
       
            this.Tour = tour;
            this.Setting = setting;
            this.ConnectSuccess = connectSuccess;

        }
        private void bg_Load_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if(this.ConnectSuccess == false)
            {
                MessageBox.Show(App_LocalResources.MainStr.UnConnect, "", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            // MainWindow opens even after a failed connection, so Tour and Setting may be null
            // here. If DoWork threw, ConnectSuccess keeps its default false and both values stay
            // null.
            MainWindow win = new MainWindow(this.Tour, this.Setting);
            win.Show();

            this.Close();
        }
        #endregion
    }
}
