namespace SelfPrintClient.Model
{
    public enum TeamScoreMethodType
    {
        /// <summary>
        /// IMPs converted to VP.
        /// </summary>
        IMP_VP,
        Board_A_Match
    }
}
