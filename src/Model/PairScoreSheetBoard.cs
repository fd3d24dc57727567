using System;

namespace SelfPrintClient.Model {
	public class PairScoreSheetBoard {
		/// <summary>
		/// Seat codes and a penalty marker. Only this class can use them, and none of its shown
		/// members refer to them.
		/// </summary>
		private const String POSITION_NS = "NS";
		private const String POSITION_EW = "EW";
		private const String PEN = "Pen";

		#region property

		/// <summary>
		/// indicates the RoundNO of this board.
		/// </summary>
		public int RoundNO { get; set; }

		/// <summary>
		/// indicates the PairLetter of this board.
		/// </summary>
		public string PairLetter { get; set; }

		/// <summary>
		/// indicates the TableNO of this board.
		/// </summary>
		public int TableNO { get; set; }

		/// <summary>
		/// indicates the Position of this board.
		/// </summary>
		public string Position { get; set; }

		/// <summary>
		/// indicates the OppNO of this board.
		/// </summary>
		public int OppNO { get; set; }

		/// <summary>
		/// indicates the OppName of this board.
		/// </summary>
		public string OppName { get; set; }

		/// <summary>
		/// indicates the BoardNO of this board.
		/// </summary>
		public int BoardNO { get; set; }

		/// <summary>
		/// indicates the Contract of this board.
		/// </summary>
		public string Contract { get; set; }

		/// <summary>
		/// indicates the Declarer of this board.
		/// </summary>
		public string Declarer { get; set; }

		/// <summary>
		/// indicates the Result of this board.
		/// </summary>
		public string Result { get; set; }

		/// <summary>
		/// indicates the LeadCard of this board.
		/// </summary>
		public string LeadCard { get; set; }

		/// <summary>
		/// indicates the ScoreNS of this board.
		/// </summary>
		public int ScoreNS { get; set; }

		/// <summary>
		/// indicates the ScoreEW of this board.
		/// </summary>
		public int ScoreEW { get; set; }

		/// <summary>
		/// indicates the MatchPoint of this board.
		/// </summary>
		public decimal MatchPoint { get; set; }

		/// <summary>
		/// indicates the Percentage of this board.
		/// </summary>
		public decimal Percentage { get; set; }
		#endregion

		/// <summary>
		/// Display text set by the caller; it is not built from Contract and Result inside this
		/// class.
		/// </summary>
		public string ContractResult { get; set; }
		public string  TestTest{ get; set; }
	}
}
