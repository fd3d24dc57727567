namespace SelfPrintClient.Model
{
    /// <summary>
    /// The server's settings for this client, as ConnectToServer returns them.
    /// </summary>
    public class DataSetting
    {
        /// <summary>
        /// Culture name of the texts, such as "en-US".
        /// </summary>
        public string Language { get; set; }
    }
}
