/*
 * Shows a topmost About dialog whose title and name label come from the localized resources, and
 * whose version label shows what Model.AssemblyUtil.GetVersion returns.
 */
using System.Windows;
using System.Windows.Controls;


namespace SelfPrintClient
{
    /// <summary>
    /// AboutWindow.xaml 的互動邏輯
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();

            this.Topmost = true;
            this.Title = App_LocalResources.MainStr.About;

            LabName.Content = App_LocalResources.MainStr.SoftwareName;
            LabVersion.Content = Model.AssemblyUtil.GetVersion();
        }
    }
}
