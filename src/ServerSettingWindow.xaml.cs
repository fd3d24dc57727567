/*
 * Edits the server IP and port held by the shared Model.SelfServerSetting.GetInstance() object in
 * a topmost dialog. The constructor localizes the labels, loads the current values and focuses the
 * IP box. Return in the IP box moves to the port box, and Return in the port box calls Set, as the
 * Set(sender, e) handler also does. DialogResult becomes true only after SaveSetting succeeds, and
 * that result is what makes MainWindow reconnect.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace SelfPrintClient
{
    /// <summary>
    /// ServerSettingWindow.xaml 的互動邏輯
    /// </summary>
    public partial class ServerSettingWindow : Window
    {
        public ServerSettingWindow()
        {
            InitializeComponent();
            this.Topmost = true;

            SetUI();
            SetValue();
            this.TxtIP.Focus();
        }

        private void SetUI()
        {
            this.Title = App_LocalResources.MainStr.Setting;
            this.BtnOK.Content = App_LocalResources.MainStr.OK;
            this.BtnCancel.Content = App_LocalResources.MainStr.Cancel;

            this.LabIP.Content = App_LocalResources.MainStr.IP;
            this.LabPort.Content = App_LocalResources.MainStr.Port;
        }
        private void SetValue()
        {
            Model.SelfServerSetting setting = Model.SelfServerSetting.GetInstance();

            this.TxtIP.Text = setting.IP;
            this.TxtPort.Text = setting.Port.ToString();
  
        }


        /// <summary>
        /// The port must parse as an int; "80a" shows Failed without saving anything. The IP is
        /// only trimmed here, so SaveSetting's result decides whether it is accepted. On any
        /// failure the dialog stays open with focus on the IP box.
        /// </summary>
        private void Set()
        {
            string ip = this.TxtIP.Text.Trim();

            int port = 0;
            if (!int.TryParse(this.TxtPort.Text.Trim(), out port))
            {
                this.TxtIP.Focus();
                MessageBox.Show(App_LocalResources.MainStr.Failed, "", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

       
            Model.SelfServerSetting setting = Model.SelfServerSetting.GetInstance();

            bool isSuccess = setting.SaveSetting(ip, port);

            if (isSuccess)
            {
                this.DialogResult = true;
                this.Close();
            }
            else
            {
                this.TxtIP.Focus();
                MessageBox.Show(App_LocalResources.MainStr.Failed, "", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        protected void Set(object sender, RoutedEventArgs e)
        {
            Set();
        }

        protected void Cancel(object sender, RoutedEventArgs e)
        {
            // A false result tells MainWindow not to reconnect.
            this.DialogResult = false;
            this.Close();
        }

        private void TxtIP_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    this.TxtPort.Focus();
                    break;
            }
        }

        private void TxtPort_KeyDown(object sender, KeyEventArgs e)
        {
            switch(e.Key)
            {
                case Key.Return:
                    Set();
                    break;
            }
        }
    }
}
