/*
 * Prints a Reporting Services local report by rendering it to EMF page files and drawing each page
 * through one PrintDocument. PrintReport first closes the streams from the previous job, then has
 * Export render pages through CreateStream, then calls Print. Print's PrintDocument raises
 * PrintPage once per stream. m_streams and m_currentPageIndex are the shared state linking these
 * steps.
 */
using Microsoft.Reporting.WinForms;
using PrimeLog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Text;

namespace SelfPrintClient.Model {

	public class Printer {
		/// <summary>
		/// Single shared instance created on first use by GetPrinter. The creation is not locked, so
		/// calls should stay on one thread.
		/// </summary>
		private static Printer Instance { get; set; }

		private IList<Stream> m_streams = new List<Stream>();

		private PrintDocument printDoc = new PrintDocument(); // 打印文档

		private int m_currentPageIndex;

		private Printer() {
			printDoc.PrintPage += new PrintPageEventHandler(PrintPage);
			// StandardPrintController sends the job without showing a progress dialog.
			printDoc.PrintController = new StandardPrintController();
		}

		static public Printer GetPrinter() {
			if (Instance == null) {
				Instance = new Printer();
			}
			return Instance;
		}

		public void PrintReport(LocalReport report) {
			m_currentPageIndex = 0;
			// 清空文件列表
			foreach (Stream stream in m_streams) {
				stream.Close();
				stream.Dispose();
			}
			m_streams.Clear();

			Export(report);

			Print();
			// Print runs the whole job before it returns, so the page files can be closed here.
			foreach (Stream stream in m_streams)
				stream.Close();
		}

		private void Export(LocalReport report) {
            string deviceInfo =
                @"<DeviceInfo>  <OutputFormat>EMF</OutputFormat>  <PageWidth>8.27in</PageWidth>  <PageHeight>11.69in</PageHeight>  <MarginTop>0.2in</MarginTop>  <MarginLeft>0.7874in</MarginLeft>  <MarginRight>0.7874in</MarginRight>  <MarginBottom>0.5in</MarginBottom></DeviceInfo>";
            Warning[] warnings;
			report.Render("Image", deviceInfo, CreateStream, out warnings);
			// Rewinds every page stream after rendering so that Metafile reads each page from its
			// start.
			foreach (Stream stream in m_streams)
				stream.Position = 0;
		}

		private Stream CreateStream(string name, string fileNameExtension, Encoding encoding, string mimeType, bool willSeek) {
			try {
				// Each page goes to a file in the working directory, named from the renderer's
				// name and extension; FileMode.Create overwrites any file left by an earlier job.
				// On IOException the error is logged and null is returned.
				Stream stream = new FileStream(name + "." + fileNameExtension, FileMode.Create);
				m_streams.Add(stream);
				return stream;
			} catch (IOException ex) {
				LogUtil.WriteLog(LogType.Error, string.Format("{0}\r\n{1}", ex.Message, ex.StackTrace));
				return null;
			}
		}

		private void Print() {
			if (m_streams == null || m_streams.Count == 0)
				return;

			// With no valid printer the job is skipped and only a debug line is written.
			if (!printDoc.PrinterSettings.IsValid) {
				string msg = string.Format("Can't find printer \"{0}\".", "Microsoft Office Document Image Writer");
				Debug.WriteLine(msg);
			} else {
				printDoc.Print();
			}
		}

		private void PrintPage(object sender, PrintPageEventArgs ev) {
			using (Metafile pageImage = new Metafile(m_streams[m_currentPageIndex])) {
				ev.Graphics.DrawImage(pageImage, 0, 0, 830, 1173);
			}

			m_currentPageIndex++;
			// PrintDocument keeps raising PrintPage while HasMorePages is true. With 3 streams the
			// index goes 1, 2, 3, and the third call stops the job.
			ev.HasMorePages = (m_currentPageIndex < m_streams.Count);
		}
	}
}
