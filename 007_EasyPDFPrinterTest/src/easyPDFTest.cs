/*
 * Runs a small Windows Forms window that turns a chosen file into a PDF through the printer
 * library. Each button asks for a source file, suggests an output name beside it with a .pdf
 * extension, confirms it in a save dialog and then calls its own conversion method. The general
 * conversion adds a signature, a watermark and metadata, and subscribes to print job events that
 * write progress into the status label. The HTML conversion prints with default settings. Both
 * conversion methods report errors in message boxes and dispose their Printer object at the end.
 */
using System;
using System.IO;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;
using TORMENEX.easyPDF.Printer;

namespace EasyPDFPrinterTest
{
	public class EasyPDFTest : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button Printer;
		private System.Windows.Forms.Label label_Status;

		private System.ComponentModel.Container components;
		private System.Windows.Forms.Button HtmlToPdfButton;
		/// <summary>
		/// Holds the monitor only while a general conversion runs, so its event handlers stay
		/// attached; both conversion methods set it back to null when they finish.
		/// </summary>
		private TORMENEX.easyPDF.Printer.PrintJobMonitor oPrintJobMonitor;

		public EasyPDFTest()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components are disposed only when called from Dispose(), not from a finalizer.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.Printer = new System.Windows.Forms.Button();
            this.label_Status = new System.Windows.Forms.Label();
            this.HtmlToPdfButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // Printer
            // 
            this.Printer.Location = new System.Drawing.Point(64, 44);
            this.Printer.Name = "Printer";
            this.Printer.Size = new System.Drawing.Size(208, 59);
            this.Printer.TabIndex = 0;
            this.Printer.Text = "Print to  PDF";
            this.Printer.Click += new System.EventHandler(this.Printer_Click);
            // 
            // label_Status
            // 
            this.label_Status.Location = new System.Drawing.Point(48, 148);
            this.label_Status.Name = "label_Status";
            this.label_Status.Size = new System.Drawing.Size(512, 42);
            this.label_Status.TabIndex = 1;
            this.label_Status.Text = "Status: n/a";
            // 
            // HtmlToPdfButton
            // 
            this.HtmlToPdfButton.Location = new System.Drawing.Point(304, 44);
            this.HtmlToPdfButton.Name = "HtmlToPdfButton";
            this.HtmlToPdfButton.Size = new System.Drawing.Size(224, 59);
            this.HtmlToPdfButton.TabIndex = 2;
            this.HtmlToPdfButton.Text = "HTML to PDF";
            this.HtmlToPdfButton.Click += new System.EventHandler(this.HtmlTopdfButton_Click);
            // 
            // EasyPDFTest
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(617, 223);
            this.Controls.Add(this.HtmlToPdfButton);
            this.Controls.Add(this.label_Status);
            this.Controls.Add(this.Printer);
            this.Name = "EasyPDFTest";
            this.Text = "EasyPDF Printer Test";
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Win32 call that marks the process as DPI-aware, so Windows does not bitmap-scale the
		/// form.
		/// </summary>
		[DllImport("user32.dll")]
		static extern bool SetProcessDPIAware();     

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
            // Vista only. This allows the application to scale correctly for 120DPI font size setting.

            if( System.Environment.OSVersion.Version.Major >= 6 )
				SetProcessDPIAware();
            
			Application.Run(new EasyPDFTest());
		}

		/// <summary>
		/// Both buttons stay disabled while a conversion runs, and each return path enables them
		/// again. This stops a second click from starting a conversion while one is already
		/// running.
		/// </summary>
		private void Printer_Click(object sender, System.EventArgs e)
		{
			Printer.Enabled = false;
			HtmlToPdfButton.Enabled = false;
			label_Status.Text = "Status: n/a";

			//Select Source File
			OpenFileDialog oOpenFile = new OpenFileDialog();
			oOpenFile.Filter = "all files (*.*)|*.*";
			oOpenFile.Title = "Select a File";

			if (oOpenFile.ShowDialog() != DialogResult.OK) 
			{
				Printer.Enabled = true;
				HtmlToPdfButton.Enabled = true;
				return;
			}


			// Save Destination File

			string sInFile = oOpenFile.FileName;

			string sOutFile = sInFile;

			// The extension is replaced, not appended to: "report.v2.docx" has its last dot before
			// "docx" and becomes "report.v2.pdf", while "notes" has no dot and becomes
			// "notes.pdf".
			int dot = sInFile.LastIndexOf('.');
			if (dot > 0) 
			{
				sOutFile = sOutFile.Substring(0,dot);
			}

			sOutFile += ".pdf";

			SaveFileDialog oSaveFile = new SaveFileDialog();
			oSaveFile.FileName = sOutFile;
			oSaveFile.Filter = "PDF Files (*.pdf)|*.pdf";
			oSaveFile.Title = "Save PDF File";
            
			if(oSaveFile.ShowDialog() != DialogResult.OK)
            {
				Printer.Enabled = true;
				HtmlToPdfButton.Enabled = true;
				return;
            }
			// The user may have changed the proposed name, so the dialog's final choice is used.
			sOutFile = oSaveFile.FileName;

			// Convert

			Convert(sInFile, sOutFile);

			Printer.Enabled = true;
			HtmlToPdfButton.Enabled = true;
		}
		private void Convert(string inFile, string outFile)
		{
			// One Printer per call. The finally block disposes it whether the conversion succeeds
			// or fails.
			TORMENEX.easyPDF.Printer.Printer oPrinter = new TORMENEX.easyPDF.Printer.Printer();
			TORMENEX.easyPDF.Printer.PrintJob oPrintJob = null;
			TORMENEX.easyPDF.Printer.PDFSetting oPDFSetting = null;

			try
			{
				String pfxfilename = Path.Combine(Path.GetTempPath(), "digital_sig.pfx");

				//PrintJob Object
				oPrintJob = oPrinter.PrintJob;

				//PrintJobMonitor Object
				oPrintJobMonitor = oPrinter.PrintJobMonitor;
				// Handlers are attached before PrintOut, so they also receive the earliest events
				// of the job.
				oPrintJobMonitor.OnPrinterInit += new TORMENEX.easyPDF.Printer.PrintJobMonitor.OnPrinterInitEventHandler(oPrintJobMonitor_OnPrinterInit);
				oPrintJobMonitor.OnPrinterStart += new TORMENEX.easyPDF.Printer.PrintJobMonitor.OnPrinterStartEventHandler(oPrintJobMonitor_OnPrinterStart);
				oPrintJobMonitor.OnPageStart += new TORMENEX.easyPDF.Printer.PrintJobMonitor.OnPageStartEventHandler(oPrintJobMonitor_OnPageStart);
				oPrintJobMonitor.OnPrinterUpdate += new TORMENEX.easyPDF.Printer.PrintJobMonitor.OnPrinterUpdateEventHandler(oPrintJobMonitor_OnPrinterUpdate);
				oPrintJobMonitor.OnPrinterEnd += new TORMENEX.easyPDF.Printer.PrintJobMonitor.OnPrinterEndEventHandler(oPrintJobMonitor_OnPrinterEnd);
				
				//PDFSettings Object
				oPDFSetting = oPrintJob.PDFSetting;
				// A digital ID file in the temp folder is created only on the first run and reused
				// after that. Its path and password must match the settings that are applied just
				// before printing.
				if (!File.Exists(pfxfilename))
				{
					oPDFSetting.SignatureCreateDigitalID(pfxfilename, "password", "Your Name", "US", "Company Name", "Engineering Team", "email@myemailaddr.com", prnSigKeyLength.PRN_SIG_KEYLEN_1024);
				}

				oPDFSetting.Signature = true;
				oPDFSetting.SignatureImage = true;
				oPDFSetting.SignatureImageFileName = @"C:\Program Files\Common Files\TORMENEX Technologies\easyPDF 8\Security\EN\stamp01.bmp";
				oPDFSetting.SignatureImagePosLeft = 1.0;
				oPDFSetting.SignatureImagePosTop = 1.0;
				oPDFSetting.SignatureImageZoom = 50;
				// Index 0 picks which watermark the following set_ calls configure, so all four
				// calls must use the same index.
				oPDFSetting.set_Watermark(0, true);
				// ToOle gives the color as an OLE integer, which is cast to the unsigned value the
				// setting expects.
				oPDFSetting.set_WatermarkColor(0, (uint)ColorTranslator.ToOle(Color.Blue));
				oPDFSetting.set_WatermarkFirstPageOnly(0, true);
				oPDFSetting.set_WatermarkText(0, "EasyPDF");
				oPDFSetting.MetaData = true;
				oPDFSetting.MetaDataAuthor = "Your Name";
				oPDFSetting.MetaDataCreator = "TORMENEX";
				oPDFSetting.MetaDataKeywords = "PDF";
				oPDFSetting.MetaDataSubject = "Converter";
				oPDFSetting.MetaDataTitle = "easyPDF SDK";
				oPDFSetting.SignatureDigitalIDFileName = pfxfilename;
				oPrintJob.SignatureDigitalIDPassword = "password";

				//Print File
				oPrintJob.PrintOut(inFile, outFile);

				MessageBox.Show("Conversion Success!");
			}
			catch (TORMENEX.easyPDF.Printer.PrinterException e)
			{
				// An expired license gets its own prompt, which can open a browser. Every other
				// error shows the exception message.
				if (e.ErrorCode == prnResult.PRN_R_LICENSE_EXPIRED)
				{
					if (MessageBox.Show("Your license has expired.\n\nWould you like to request a trial extension? Clicking Yes will launch your web browser.", "License Expired", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1 ) == DialogResult.Yes)
					{
						System.Diagnostics.Process.Start("http://www.pdfonline.com/easypdf/sdk/faqs/requesting-trial-extension.htm");
					}
				}
				else
				{
					MessageBox.Show(e.Message);
					// For an output-file failure the job's own result message adds detail,
					// provided the job object was obtained before the failure.
					if (e.ErrorCode == prnResult.PRN_R_CREATE_OUTFILE && oPrintJob != null)
					{
						MessageBox.Show(oPrintJob.ConversionResultMessage);

						// The printer's own message is shown only when the printer could not be set, which
						// concerns the PDF printer itself rather than the document.
						if (oPrintJob.ConversionResult == prnConversionResult.PRN_CR_SET_PRINTER)
						{
							MessageBox.Show(oPrintJob.PrinterResultMessage);
						}
					}
				}
			}
			finally
			{
				oPrintJobMonitor = null;
				oPrinter.Dispose();
			}
		}

		private TORMENEX.easyPDF.Printer.prnMonitorResponse oPrintJobMonitor_OnPrinterInit(int uID, TORMENEX.easyPDF.Printer.PrintJobInfo JobInfo)
		{
			label_Status.Text = uID.ToString() + " : Pinter initialized";
			// Update repaints the form at once, so the status text shows while the click handler
			// is still inside the conversion call rather than only after it returns.
			this.Update();

			// Every handler returns this response so the conversion carries on after each event.
			return prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION;
		}

		private TORMENEX.easyPDF.Printer.prnMonitorResponse oPrintJobMonitor_OnPrinterUpdate(int uID, TORMENEX.easyPDF.Printer.PrintJobInfo JobInfo)
		{
			label_Status.Text = uID.ToString() + " : Updated";
			this.Update();

			return prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION;
		}

		private TORMENEX.easyPDF.Printer.prnMonitorResponse oPrintJobMonitor_OnPrinterStart(int uID)
		{
			label_Status.Text = uID.ToString() + " : Printing started";
			this.Update();

			return prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION;
		}
		private TORMENEX.easyPDF.Printer.prnMonitorResponse oPrintJobMonitor_OnPageStart(int uID, int PageNumber)
		{
			// The label shows PageNumber plus one, so a PageNumber of 0 appears as page 1.
			label_Status.Text = uID.ToString() + " : Processing page " + (PageNumber + 1).ToString();
			this.Update();

			return prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION;
		}
		private TORMENEX.easyPDF.Printer.prnMonitorResponse oPrintJobMonitor_OnPrinterEnd(int uID, int ErrCode)
		{
			// The job's error code is shown in brackets next to the finish message.
			label_Status.Text = uID.ToString() + " : Printing finished (" + ErrCode.ToString() + ")";
			this.Update();
			return prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION;
		}

		/// <summary>
		/// Same error handling as Convert, but it uses the HTML print job with no signature,
		/// watermark, metadata or monitor subscriptions, so the status label does not change during
		/// an HTML conversion.
		/// </summary>
		private void ConvertHtmlToPdf(string inFile, string outFile)
		{
			TORMENEX.easyPDF.Printer.Printer oPrinter = new TORMENEX.easyPDF.Printer.Printer();
			TORMENEX.easyPDF.Printer.HTMLPrintJob oPrintJob = null;

			try
			{
				oPrintJob = oPrinter.HTMLPrintJob;

				oPrintJob.PrintOut(inFile, outFile);

				MessageBox.Show("Conversion Success!");
			}
			catch (TORMENEX.easyPDF.Printer.PrinterException e)
			{
				if (e.ErrorCode == prnResult.PRN_R_LICENSE_EXPIRED)
				{
					if (MessageBox.Show("Your license has expired.\n\nWould you like to request a trial extension? Clicking Yes will launch your web browser.", "License Expired", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1 ) == DialogResult.Yes)
					{
						System.Diagnostics.Process.Start("http://www.pdfonline.com/easypdf/sdk/faqs/requesting-trial-extension.htm");
					}
				}
				else
				{
					MessageBox.Show(e.Message);
					if (e.ErrorCode == prnResult.PRN_R_CREATE_OUTFILE && oPrintJob != null)
					{
						MessageBox.Show(oPrintJob.ConversionResultMessage);

						if (oPrintJob.ConversionResult == prnConversionResult.PRN_CR_SET_PRINTER)
						{
							MessageBox.Show(oPrintJob.PrinterResultMessage);
						}
					}
				}
			}
			finally
			{
				oPrintJobMonitor = null;
				oPrinter.Dispose();
			}
		}

		private void HtmlTopdfButton_Click(object sender, System.EventArgs e)
		{
			Printer.Enabled = false;
			HtmlToPdfButton.Enabled = false;
			label_Status.Text = "Status: n/a";

			//Select Source File
			OpenFileDialog oOpenFile = new OpenFileDialog();
			// Only .html and .htm files are offered, unlike the general button, which accepts any
			// file.
			oOpenFile.Filter = "HTML files (*.html)|*.html;*.htm";
			oOpenFile.Title = "Select a File";

			if (oOpenFile.ShowDialog() != DialogResult.OK) 
			{
				Printer.Enabled = true;
				HtmlToPdfButton.Enabled = true;
				return;
			}


			// Save Destination File

			string sInFile = oOpenFile.FileName;

			string sOutFile = sInFile;

			// Same name derivation as the general button: "page.htm" is proposed as "page.pdf".
			int dot = sInFile.LastIndexOf('.');
			if (dot > 0) 
			{
				sOutFile = sOutFile.Substring(0,dot);
			}

			sOutFile += ".pdf";

			SaveFileDialog oSaveFile = new SaveFileDialog();
			oSaveFile.FileName = sOutFile;
			oSaveFile.Filter = "PDF Files (*.pdf)|*.pdf";
			oSaveFile.Title = "Save PDF File";
            
			if(oSaveFile.ShowDialog() != DialogResult.OK)
            {
				Printer.Enabled = true;
				HtmlToPdfButton.Enabled = true;
				return;
            }
			sOutFile = oSaveFile.FileName;

			// Convert

			ConvertHtmlToPdf(sInFile, sOutFile);

			Printer.Enabled = true;
			HtmlToPdfButton.Enabled = true;
		}
	}
}
