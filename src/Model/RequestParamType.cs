namespace SelfPrintClient.Model
{
    /// <summary>
    /// What the entry typed at the kiosk is.
    /// </summary>
    public enum RequestParamType
    {
        MemberNO,
        TeamID
    }
}
