using System;
using System.IO;
using Newtonsoft.Json;
using PrimeLog;

namespace SelfPrintClient.Model
{
    /// <summary>
    /// Where the tournament server is, read from ServerSetting.json beside the exe.
    /// </summary>
    public class SelfServerSetting
    {
        private static SelfServerSetting instance;

        private static string FilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerSetting.json"); }
        }

        public string IP { get; set; }

        public int Port { get; set; }

        /// <summary>
        /// The one instance, read from the file on first use.
        /// </summary>
        public static SelfServerSetting GetInstance()
        {
            if (instance == null)
            {
                try
                {
                    instance = JsonConvert.DeserializeObject<SelfServerSetting>(File.ReadAllText(FilePath));
                }
                catch (Exception ex)
                {
                    LogUtil.WriteLog(LogType.error, string.Format("{0}\r\n{1}", ex.Message, ex.StackTrace));
                    instance = new SelfServerSetting();
                }
            }
            return instance;
        }

        /// <summary>
        /// Writes the file and takes the new values; false when the file cannot be written.
        /// </summary>
        public bool SaveSetting(string ip, int port)
        {
            try
            {
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(new SelfServerSetting { IP = ip, Port = port }));
            }
            catch (Exception ex)
            {
                LogUtil.WriteLog(LogType.error, string.Format("{0}\r\n{1}", ex.Message, ex.StackTrace));
                return false;
            }
            IP = ip;
            Port = port;
            return true;
        }
    }
}
