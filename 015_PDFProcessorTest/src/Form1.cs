/*
 * Runs a small Windows Forms window whose three buttons exercise a PDF processing COM component:
 * merging several PDFs, rotating a PDF's pages and showing a PDF's document properties. Each
 * button handler collects paths through file dialogs and passes them to a matching worker method.
 * That worker creates its own PDFProcessor, makes one or more calls and reports the result in a
 * message box. The workers share no state. Each catches COMException, offers a browser help page
 * for one error code it treats as license expiry, and otherwise shows the error text with its
 * code.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using System.Diagnostics;

using TORMENEX.easyPDF8.Interop.EasyPDFProcessor;

namespace PDFProcessorTest
{
	public class Form1 : System.Windows.Forms.Form
	{


        /// <summary>
        /// Native call that marks the process DPI aware, so Windows does not bitmap-stretch the
        /// form on high-DPI screens; only Main calls it.
        /// </summary>
        [DllImport("user32.dll")]
        static extern bool SetProcessDPIAware();
		public Form1()
		{
			InitializeComponent();
		}
		/// <summary>
		/// The components container is never assigned in InitializeComponent, so the null check
		/// keeps Dispose from failing.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// SuspendLayout and ResumeLayout bracket the control setup so layout runs once after all
        /// three buttons are added; the font-based AutoScale settings rescale these pixel positions
        /// when the system font differs.
        /// </summary>
        private void InitializeComponent()
        {
            this.button_Merge = new System.Windows.Forms.Button();
            this.button_Rotate = new System.Windows.Forms.Button();
            this.button_DocInfo = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // button_Merge
            // 
            this.button_Merge.Location = new System.Drawing.Point(176, 44);
            this.button_Merge.Name = "button_Merge";
            this.button_Merge.Size = new System.Drawing.Size(192, 43);
            this.button_Merge.TabIndex = 0;
            this.button_Merge.Text = "Merge";
            this.button_Merge.Click += new System.EventHandler(this.button_Merge_Click);
            // 
            // button_Rotate
            // 
            this.button_Rotate.Location = new System.Drawing.Point(176, 113);
            this.button_Rotate.Name = "button_Rotate";
            this.button_Rotate.Size = new System.Drawing.Size(192, 44);
            this.button_Rotate.TabIndex = 1;
            this.button_Rotate.Text = "Rotate";
            this.button_Rotate.Click += new System.EventHandler(this.button_Rotate_Click);
            // 
            // button_DocInfo
            // 
            this.button_DocInfo.Location = new System.Drawing.Point(176, 175);
            this.button_DocInfo.Name = "button_DocInfo";
            this.button_DocInfo.Size = new System.Drawing.Size(192, 47);
            this.button_DocInfo.TabIndex = 2;
            this.button_DocInfo.Text = "Document Info";
            this.button_DocInfo.Click += new System.EventHandler(this.button_DocInfo_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(561, 297);
            this.Controls.Add(this.button_DocInfo);
            this.Controls.Add(this.button_Rotate);
            this.Controls.Add(this.button_Merge);
            this.Name = "Form1";
            this.Text = "PDF Proecssor Test";
            this.ResumeLayout(false);

        }

        [STAThread]
        static void Main()
        {
            // SetProcessDPIAware exists only from OS major version 6 onward, so the call is
            // skipped on older systems where the import would fail to resolve.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                SetProcessDPIAware();
            }
            Application.Run(new Form1());
        }

        private void button_Merge_Click(object sender, EventArgs e)
        {
            ArrayList file_list = new ArrayList();

            OpenFileDialog odlg = new OpenFileDialog();
            SaveFileDialog sdlg = new SaveFileDialog();

            odlg.Filter = "PDF Files (*.pdf)|*.pdf";
            odlg.Title = "Select a File";

            // The open dialog reappears until the user cancels, adding one file per pass, so the
            // selection order becomes the merge order.
            while (odlg.ShowDialog() == DialogResult.OK)
            {
                file_list.Add(odlg.FileName);
                // Clearing FileName keeps the previous pick from being prefilled in the next
                // prompt.
                odlg.FileName = "";
            }

            // Zero or one selected file shows the hint instead; cancelling the save dialog below
            // ends silently.
            if (file_list.Count > 1)
            {

                sdlg.Filter = "PDF Files (*.pdf)|*.pdf";
                sdlg.Title = "Save PDF File";
                sdlg.FileName = "merged.pdf";

                if (sdlg.ShowDialog() == DialogResult.OK)
                {

                    Merge_File((string[])file_list.ToArray(typeof(string)), sdlg.FileName);

                }

            }
            else
            {
                MessageBox.Show("You need to select more than 1 file");
            }
        }


        private void Merge_File(string[] files, string outFileName)
        {
            try
            {
                // A new COM processor is created per merge, so nothing carries over between button
                // clicks.
                PDFProcessor pp = new PDFProcessorClass();

                string inFile = files[0];

                // Files are merged pairwise, with the running result fed back as the next input.
                // For A, B and C: A+B is written to the output, then output+C is written to the
                // output again, and the message reports 3 files merged.
                for (int i = 1; i < files.Length; i++)
                {
                    pp.Merge(inFile, files[i], outFileName);

                    inFile = outFileName;
                }

                MessageBox.Show(files.Length.ToString() + " files merged!");
            }
            catch (COMException hr)
            {
                // Only this exact HRESULT gets the license dialog; Yes opens the help page through
                // the shell's default browser handler.
                if (hr.ErrorCode == -2147155956)
                {
                    if (MessageBox.Show(
                        "Your license has expired.\n\nWould you like to request a trial extension? Clicking Yes will launch your web browser.",
                        "License Expired",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning)
                        == DialogResult.Yes)
                    {
                        Process.Start("http://www.pdfonline.com/easypdf/sdk/faqs/requesting-trial-extension.htm");
                    }
                }
                else
                {
                    // Any other COM failure shows its message with the numeric code in
                    // parentheses.
                    MessageBox.Show(
                        hr.Message +
                        " (" + hr.ErrorCode.ToString() + ")"
                        );
                }
            }
        }

        private void button_Rotate_Click(object sender, EventArgs e)
        {
            string inputFile;
            string outputFile;

            OpenFileDialog odlg = new OpenFileDialog();
            SaveFileDialog sdlg = new SaveFileDialog();

            odlg.Filter = "PDF Files (*.pdf)|*.pdf";
            odlg.Title = "Select a File";

            if (odlg.ShowDialog() == DialogResult.OK)
            {
                inputFile = odlg.FileName;

                sdlg.Filter = "PDF Files (*.pdf)|*.pdf";
                sdlg.Title = "Save PDF File";
                sdlg.FileName = "";

                // Cancelling the save dialog returns without a message, while cancelling the open
                // dialog shows the hint below.
                if (sdlg.ShowDialog() == DialogResult.OK)
                {
                    outputFile = sdlg.FileName;

                    Rotate_Test(inputFile, outputFile);

                }
            }
            else
            {
                MessageBox.Show("Please select a file");
            }
        }

        private void Rotate_Test(string inFile, string outFile)
        {
            try
            {
                PDFProcessor pp = new PDFProcessorClass();

                // Writes a rotated copy of inFile to outFile using the 90-degree rotation value;
                // the two zero arguments are passed through unchanged.
                pp.RotatePages(inFile, outFile, 0, 0, prcPageRotation.prcPageRotationRotate90);

                MessageBox.Show("Rotate Success!");
            }
            catch (COMException hr)
            {
                if (hr.ErrorCode == -2147155956)
                {
                    if (MessageBox.Show(
                        "Your license has expired.\n\nWould you like to request a trial extension? Clicking Yes will launch your web browser.",
                        "License Expired",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning)
                        == DialogResult.Yes)
                    {
                        Process.Start("http://www.pdfonline.com/easypdf/sdk/faqs/requesting-trial-extension.htm");
                    }
                }
                else
                {
                    MessageBox.Show(
                        hr.Message +
                        " (" + hr.ErrorCode.ToString() + ")"
                        );
                }
            }
        }

        private void button_DocInfo_Click(object sender, EventArgs e)
        {
            OpenFileDialog odlg = new OpenFileDialog();

            odlg.Filter = "PDF Files (*.pdf)|*.pdf";
            odlg.Title = "Select a File";

            if (odlg.ShowDialog() == DialogResult.OK)
            {
                DocInfo_Test(odlg.FileName);
            }
        }

        private void DocInfo_Test(string inFile)
        {
            try
            {
                PDFProcessor pp = new PDFProcessorClass();

                // These are object variables because GetDocumentInfo fills them through ref
                // parameters. Starting them as empty strings makes any field the call leaves
                // untouched print as blank.
                object Title = "";
                object Author = "";
                object Subject = "";
                object Keywords = "";
                object Creator = "";
                object Producer = "";

                pp.GetDocumentInfo(inFile, "", ref Title, ref Author, ref Subject, ref Keywords, ref Creator, ref Producer);

                // All six fields are joined into one line-separated message.
                MessageBox.Show("Title: " + Title + "\nAuthor: " + Author + "\nSubject: " + Subject + "\nKeywords: " + Keywords + "\nCreator: " + Creator + "\nProducer: " + Producer);

            }
            catch (COMException hr)
            {
                if (hr.ErrorCode == -2147155956)
                {
                    if (MessageBox.Show(
                        "Your license has expired.\n\nWould you like to request a trial extension? Clicking Yes will launch your web browser.",
                        "License Expired",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning)
                        == DialogResult.Yes)
                    {
                        Process.Start("http://www.pdfonline.com/easypdf/sdk/faqs/requesting-trial-extension.htm");
                    }
                }
                else
                {
                    MessageBox.Show(
                        hr.Message +
                        " (" + hr.ErrorCode.ToString() + ")"
                        );
                }
            }
        }

        private System.Windows.Forms.Button button_Merge;
        private System.Windows.Forms.Button button_Rotate;
        private System.Windows.Forms.Button button_DocInfo;
        /// <summary>
        /// Container for designer components; nothing in this form adds to it.
        /// </summary>
        private System.ComponentModel.Container components;


    }
}
