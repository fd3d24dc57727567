using System.Windows;

namespace SelfPrintClient
{
    /// <summary>
    /// App.xaml 的互動邏輯
    /// </summary>
    public partial class App : Application
    {
        //InitializeComponent 方法會自動被建置
    }
}
