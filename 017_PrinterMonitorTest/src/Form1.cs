/*
 * A Windows Forms window that follows print jobs sent to a PDF printer and shows each job's latest
 * status and output file name in two labels. The constructor builds the printer object, takes its
 * monitor and attaches five event handlers. Each handler formats a status line and passes it
 * through UpdateUIFromThread, which moves the label update onto the UI thread when needed. Every
 * handler lets the conversion continue. Main turns on DPI awareness before running the form, and
 * Dispose releases the printer.
 */
using System;
using System.Drawing;
using System.Windows;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TORMENEX.easyPDF.Printer;

namespace PrinterMonitorTest
{
	public class Form1 : System.Windows.Forms.Form
	{
        //Summary:
        //Allows the Form1 to be DPI Aware
        //Attribute: 
        // Specifies that Form1 should have SetDpiAware set
        [DllImportAttribute("User32.dll")]
        private static extern bool SetProcessDPIAware();

		/// <summary>
		/// Holds the latest status line, for example "3 : Updated"; it reads "n/a" until the first
		/// event arrives.
		/// </summary>
		private System.Windows.Forms.Label label_status;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Owned by the form and released in Dispose; the monitor is obtained from it.
        /// </summary>
        private TORMENEX.easyPDF.Printer.Printer printer;
        private System.Windows.Forms.Label label_fname;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Stays null if the PrinterException path is taken.
        /// </summary>
        private PrinterMonitor printerMonitor;

		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
            InitializeComponent();
            // Handlers are attached only after InitializeComponent, so the labels already exist
            // when an event arrives.
            printer = new TORMENEX.easyPDF.Printer.Printer();

            try
            {
                // If a PrinterException is thrown here, the form still opens but no handler is
                // attached, so the labels never change. Any other exception type escapes the
                // constructor.
                printerMonitor = printer.PrinterMonitor;
                printerMonitor.OnPrinterInit += new PrinterMonitor.OnPrinterInitEventHandler(printerMonitor_OnPrinterInit);
                printerMonitor.OnPrinterStart += new PrinterMonitor.OnPrinterStartEventHandler(printerMonitor_OnPrinterStart);
                printerMonitor.OnPageStart += new PrinterMonitor.OnPageStartEventHandler(printerMonitor_OnPageStart);
                printerMonitor.OnPrinterUpdate += new PrinterMonitor.OnPrinterUpdateEventHandler(printerMonitor_OnPrinterUpdate);
                printerMonitor.OnPrinterEnd += new PrinterMonitor.OnPrinterEndEventHandler(printerMonitor_OnPrinterEnd);
            }
            catch (PrinterException e)
            {
                // An expired licence gets its own prompt; any other code falls through to the
                // generic message.
                if (e.ErrorCode == prnResult.PRN_R_LICENSE_EXPIRED)
                {
                    // Choosing Yes opens a help page in the default browser; No simply dismisses
                    // the prompt.
                    DialogResult result = MessageBox.Show("Your license has expired.\n\nWould you like to request a trial extension? Clicking Yes will launch your web browser.",
                        "License Expired",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning);
                    if (result == DialogResult.Yes)
					{
						Process.Start("http://www.pdfonline.com/easypdf/sdk/faqs/requesting-trial-extension.htm");
					}

                }
                else
                {
                    // The message reads like "Error: <message> (<code>)".
                    MessageBox.Show(String.Format("Error: {0} ({1})", e.Message, e.ErrorCode));
                }

            }


		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            // Managed objects are released only on an explicit Dispose call, not when a finalizer
            // runs.
            if (disposing)
            {
				if (printer != null)
				{
					printer.Dispose();
				}
				
				if (components != null) 
				{
					components.Dispose();
				}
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
            this.label_status = new System.Windows.Forms.Label();
            this.label_fname = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label_status
            // 
            this.label_status.Location = new System.Drawing.Point(160, 30);
            this.label_status.Name = "label_status";
            this.label_status.Size = new System.Drawing.Size(800, 42);
            this.label_status.TabIndex = 1;
            this.label_status.Text = "n/a";
            // 
            // label_fname
            // 
            this.label_fname.Location = new System.Drawing.Point(32, 89);
            this.label_fname.Name = "label_fname";
            this.label_fname.Size = new System.Drawing.Size(928, 29);
            this.label_fname.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(32, 133);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(928, 42);
            this.label1.TabIndex = 3;
            this.label1.Text = "Please print a document from an application via \"File\"->\"Print\" using easyPDF SD" +
                "K";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(32, 30);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(112, 42);
            this.label2.TabIndex = 4;
            this.label2.Text = "Status:";
            // 
            // Form1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(10, 24);
            this.ClientSize = new System.Drawing.Size(1045, 261);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label_fname);
            this.Controls.Add(this.label_status);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "Printer Monitor";
            this.TopMost = true;
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main() 
		{

            // Major version 6 and above is Vista or later, where SetProcessDPIAware exists. It is
            // called before the form is created so the window is laid out at the real DPI.
            if (System.Environment.OSVersion.Version.Major >= 6)
            {
                SetProcessDPIAware();
            }
            Application.Run(new Form1());
            
		}

        void UpdateUIFromThread(string status, string fname)
        {
            // The handlers may run on a thread other than the UI thread. Invoke blocks until
            // UpdateUI has run on the UI thread.
            if (InvokeRequired)
            {
                Invoke(new UpdateUIFromThreadDelegate(UpdateUI), new object[] {status,fname});
            }
            else
            {
                UpdateUI(status,fname);
            }
        }

        void UpdateUI(string status, string fname)
        {
            // A null argument leaves that label unchanged. The start, page and end events pass a
            // null file name, so the name shown by Init or Update stays on screen.
            if (status != null)
            {
                label_status.Text = status;
            }

            if (fname != null)
            {
                label_fname.Text = fname;
            }
        }


        TORMENEX.easyPDF.Printer.prnMonitorResponse printerMonitor_OnPrinterInit(int uID, TORMENEX.easyPDF.Printer.PrintJobInfo JobInfo)
        {
            UpdateUIFromThread(uID.ToString() + " : Pinter initialized", JobInfo.OutputFileName);

            // These three UI flags are set on the job's PDF settings before the handler returns
            // and conversion continues.
            JobInfo.PDFSetting.UiAlerts = true;
            JobInfo.PDFSetting.UiFileDialog = true;
            JobInfo.PDFSetting.UiPropertiesDialog = true;
            // Every handler returns PRN_MON_CONTINUE_CONVERSION, so no job is ever held back or cancelled by
            // this form.
            return TORMENEX.easyPDF.Printer.prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION;
        }
        TORMENEX.easyPDF.Printer.prnMonitorResponse printerMonitor_OnPrinterUpdate(int uID, TORMENEX.easyPDF.Printer.PrintJobInfo JobInfo)
        {
            UpdateUIFromThread(uID.ToString() + " : Updated", JobInfo.OutputFileName);
            return TORMENEX.easyPDF.Printer.prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION;
        }

        TORMENEX.easyPDF.Printer.prnMonitorResponse printerMonitor_OnPrinterStart(int uID)
        {
            UpdateUIFromThread(uID.ToString() + " : Printing started", null);
            return TORMENEX.easyPDF.Printer.prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION;
        }

        TORMENEX.easyPDF.Printer.prnMonitorResponse printerMonitor_OnPageStart(int uID, int PageNumber)
        {
            // One is added to PageNumber before display, so an index of 0 appears as "Processing
            // page 1".
            UpdateUIFromThread(uID.ToString() + " : Processing page " + (PageNumber + 1).ToString(), null);
            return TORMENEX.easyPDF.Printer.prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION;
        }

        TORMENEX.easyPDF.Printer.prnMonitorResponse printerMonitor_OnPrinterEnd(int uID, int ErrCode)
        {
            // The error code is shown as a raw number, for example "5 : Printing finished (0)".
            UpdateUIFromThread(uID.ToString() + " : Printing finished (" + ErrCode.ToString() + ")", null);
            return TORMENEX.easyPDF.Printer.prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION;
        }

        /// <summary>
        /// This delegate matches UpdateUI's signature, so Invoke can pass the two strings as an
        /// object array.
        /// </summary>
        delegate void UpdateUIFromThreadDelegate(string status, string fname);
    }
}
