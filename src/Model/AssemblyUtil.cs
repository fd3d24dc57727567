using System.Reflection;
using System.Windows;

namespace SelfPrintClient.Model
{
    public static class AssemblyUtil
    {
        /// <summary>
        /// The program's assembly version, such as "1.0.0.0".
        /// </summary>
        public static string GetVersion()
        {
            return typeof(AssemblyUtil).Assembly.GetName().Version.ToString();
        }

        /// <summary>
        /// Sets the window's title to the given title followed by the version.
        /// </summary>
        public static void SetWindowTitle(Window window, string title)
        {
            window.Title = string.Format("{0} {1}", title, GetVersion());
        }
    }
}
