namespace SelfPrintClient.Model
{
    /// <summary>
    /// The tournament the server runs, as ConnectToServer returns it.
    /// </summary>
    public class TourInfo
    {
        public string Tourname { get; set; }
    }
}
