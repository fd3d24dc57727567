using System.Collections.Generic;
using BridgeLibrary.commandBean;
using BridgeLibrary.scale;

namespace SelfPrintClient.Model {
	/// <summary>
	/// 工作台 配对的选手信息
	/// </summary>
	public class PairScoreSheet {
		/// <summary>
		/// indicates the ItemName of this member.
		/// </summary>
		public string ItemName { get; set; }

		/// <summary>
		/// indicates the SectionNameof of this member.
		/// </summary>
		public string SectionName { get; set; }

		/// <summary>
		/// indicates the LetterOrder  of this member
		/// </summary>
		public int LetterOrder { get; set; }

		/// <summary>
		/// indicates the ScoreMethod  of this member
		/// </summary>
		public PairScoreMethodType ScoreMethod { get; set; }

		/// <summary>
		/// indicates the PairLetter  of this member
		/// </summary>
		public string Letter { get; set; }

		/// <summary>
		/// indicates the PairNO of this member.
		/// </summary>
		public int PairNO { get; set; }

		/// <summary>
		/// indicates the MemberNO1 of this member.
		/// </summary>
		public string MemberNO1 { get; set; }

		/// <summary>
		/// indicates the MemberNO2 of this member.
		/// </summary>
		public string MemberNO2 { get; set; }

		/// <summary>
		/// indicates the MemberName1 of this member.
		/// </summary>
		public string MemberName1 { get; set; }

		/// <summary>
		/// indicates the MemberName2 of this member.
		/// </summary>
		public string MemberName2 { get; set; }

		/// <summary>
		/// Per-board rows for this pair. Nothing here initializes the list, so it stays null until
		/// it is assigned.
		/// </summary>
		public List<PairScoreSheetBoard> boards { get; set; }

	}
}
