/*
 * Names the four section formats: team, knockout, Swiss team and pair.
 */
namespace SelfPrintClient.Model
{
    public enum SectionFormatType
    {
        Team,
        KnockOut,
        SwissTeam,
        Pair
    }
}
