/*
 * Pairs the open-room and closed-room results of each board into one display row, showing blanks
 * in place of zero numbers. GetTableBoards walks two ReceiveData lists in step and builds one
 * BoardInfo per index through the private constructor. The constructor copies the fields once, and
 * the stored ReceiveData references are not read again here.
 */
using System.Collections.Generic;
namespace SelfPrintClient.Model {
	public class BoardInfo {

		private ReceiveData openBoard;
		private ReceiveData closeBoard;

		public int boardNO { get; set; }

		/// <summary>
		/// Boards repeat in a 16-board cycle, so the number is reduced to 1..16. For example, board
		/// 17 gives 1 ("none"), and board 32 gives 0, which is mapped to 16 ("ew").
		/// </summary>
		public string vulnerable {
			get {
				int no = boardNO % 16;
				if (no == 0) no = 16;
				return ReceiveData.Vulnerable[no];
			}
		}

		public string openDeclarer { get; set; }
		public string openContract { get; set; }

		public string openLeadCard { get; set; }

		public string openResult { get; set; }

		public int openNSScore { get; set; }
		/// <summary>
		/// Zero returns an empty string, so a real score of 0 prints as a blank, the same as every
		/// other str property in this class.
		/// </summary>
		public string strOpenNSScore {
			get {
				if (openNSScore == 0)
					return "";
				else
					return openNSScore.ToString();
			}
		}

		public int openEWScore { get; set; }

		public string strOpenEWScore {
			get {
				if (openEWScore == 0)
					return "";
				else
					return openEWScore.ToString();
			}
		}

		public int homeImp { get; set; }
		public string strHomeImp {
			get {
				if (homeImp == 0)
					return "";
				else
					return homeImp.ToString();
			}
		}
		public int visitImp { get; set; }
		public string strVisitImp {
			get {
				if (visitImp == 0)
					return "";
				else
					return visitImp.ToString();
			}
		}

		public decimal HomeBAMIMP { get; set; }
		/// <summary>
		/// The format drops trailing zeros: 1.00 gives "1" and 0.50 gives "0.5".
		/// </summary>
		public string StrHomeBAMIMP {
			get {
				if (HomeBAMIMP == 0)
					return "";
				else
					return HomeBAMIMP.ToString("####0.##");
			}
		}

		public decimal VisitingBAMIMP { get; set; }

		public string StrVisitingBAMIMP {
			get {
				if (VisitingBAMIMP == 0)
					return "";
				else
					return VisitingBAMIMP.ToString("####0.##");
			}
		}

		public string closeDeclarer { get; set; }

		public string closeContract { get; set; }

		public string closeLeadCard { get; set; }

		public string closeResult { get; set; }

		public int closeNSScore { get; set; }

		public string strCloseNSScore {
			get {
				if (closeNSScore == 0)
					return "";
				else
					return closeNSScore.ToString();
			}
		}

		public int closeEWScore { get; set; }

		public string strCloseEWScore {
			get {
				if (closeEWScore == 0)
					return "";
				else
					return closeEWScore.ToString();
			}
		}

		/// <summary>
		/// Board number, IMPs and BAM IMPs come only from the open board; the closed board supplies
		/// just its own declarer, contract, lead, result and scores.
		/// </summary>
		private BoardInfo(ReceiveData openBoard, ReceiveData closeBoard) {
			this.openBoard = openBoard;
			this.closeBoard = closeBoard;

			//初始化共同属性
			this.boardNO = openBoard.Board;

			//初始化开盘属性
			this.openDeclarer = openBoard.Declarer;
			this.openContract = openBoard.Contract;
			this.openLeadCard = openBoard.LeadCard;
			this.openResult = openBoard.Result;
			this.openNSScore = openBoard.NSScore;
			this.openEWScore = openBoard.EWScore;
			this.homeImp = openBoard.HomeIMP;
			this.visitImp = openBoard.VisitingIMP;
			this.HomeBAMIMP = openBoard.HomeBAMIMP;
			this.VisitingBAMIMP = openBoard.VisitingBAMIMP;

			//初始化闭盘属性
			this.closeDeclarer = closeBoard.Declarer;
			this.closeContract = closeBoard.Contract;
			this.closeLeadCard = closeBoard.LeadCard;
			this.closeResult = closeBoard.Result;
			this.closeNSScore = closeBoard.NSScore;
			this.closeEWScore = closeBoard.EWScore;
		}

		/// <summary>
		/// Rows are matched by position, so both lists must be in the same board order. closeBoards
		/// must hold at least openBoards.Count items, or indexing throws
		/// ArgumentOutOfRangeException. Extra closed entries are ignored, and an empty openBoards
		/// gives an empty list.
		/// </summary>
		public static List<BoardInfo> GetTableBoards(List<ReceiveData> openBoards, List<ReceiveData> closeBoards) {
			List<BoardInfo> boards = new List<BoardInfo>();

			for (int i = 0; i < openBoards.Count; i++) {
				//创建对象，将open和close的对象都包含进来
				BoardInfo board = new BoardInfo(openBoards[i], closeBoards[i]);

				boards.Add(board);
			}

			return boards;
		}
	}

}
