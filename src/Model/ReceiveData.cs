/*
 * Carries one board's result at one table, with zero scores and IMPs turned into blank strings for
 * display.
 */
namespace SelfPrintClient.Model {
	public class ReceiveData {

		public int TableNO { get; set; }

		public int Board { get; set; }

		public string Declarer { get; set; }

		public string Contract { get; set; }

		public string LeadCard { get; set; }

		public string Result { get; set; }

		public int NSScore { get; set; }

		public string StrNSScore => NSScore == 0 ? "" : NSScore.ToString();

		public int EWScore { get; set; }

		public string StrEWScore => EWScore == 0 ? "" : EWScore.ToString();

		public int HomeIMP { get; set; }

		public string StrHomeIMP => HomeIMP == 0 ? "" : HomeIMP.ToString();

		public int VisitingIMP { get; set; }

		public string StrVisitingIMP => VisitingIMP == 0 ? "" : VisitingIMP.ToString();

		public decimal HomeBAMIMP { get; set; }

		public decimal VisitingBAMIMP { get; set; }

		/// <summary>
		/// Vulnerability by board number. BoardInfo.vulnerable reduces a number to 1..16 before
		/// indexing, so entry 0 and entries past 16 are not reached through it; for example, board
		/// 16 reads "ew".
		/// </summary>
		public static string[] Vulnerable = new string[] { "", "none", "ns", "ew", "both", "ns", "ew", "both", "none", "ew", "both", "none", "ns", "both", "none", "ns", "ew", "none", "ns", "ew", "both" };
	}
}
