/*
 * Lets the user pick a PDF file and prints a text report of its form fields into a multiline text
 * box. The View button's click handler opens a file dialog and passes the chosen path to
 * viewFormFields, which opens the document with the PDF library and walks its form fields by
 * index. For each field it switches on the field's type, casts it to the matching field interface,
 * and appends type-specific properties. For the check box, radio, combo and list types it hands
 * off to printChoiceField to list every item. The whole report is built in one string and assigned
 * to the text box once at the end.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using TORMENEX.easyPDF.PDFDocument;

using System.Runtime.InteropServices;


namespace WindowsApplication1
{
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textBoxView;
		private System.Windows.Forms.Button buttonView;
		private System.Windows.Forms.Panel panel1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// Imported from user32 so the process can declare itself DPI aware before any window is
        /// created; Main calls it only on Windows major version 6 or higher, where the function
        /// exists.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SetProcessDPIAware();

        public Form1()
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
			// Designer components are released only on an explicit dispose, not from a finalizer.
			if( disposing )
			{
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
			this.textBoxView = new System.Windows.Forms.TextBox();
			this.buttonView = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// textBoxView
			// 
			this.textBoxView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxView.Location = new System.Drawing.Point(0, 80);
			this.textBoxView.Multiline = true;
			this.textBoxView.Name = "textBoxView";
			this.textBoxView.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxView.Size = new System.Drawing.Size(719, 474);
			this.textBoxView.TabIndex = 1;
			// 
			// buttonView
			// 
			this.buttonView.Location = new System.Drawing.Point(16, 16);
			this.buttonView.Name = "buttonView";
			this.buttonView.Size = new System.Drawing.Size(150, 46);
			this.buttonView.TabIndex = 0;
			this.buttonView.Text = "&View";
			this.buttonView.Click += new System.EventHandler(this.buttonView_Click);
			// 
			// panel1
			// 
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(719, 80);
			this.panel1.TabIndex = 2;
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(719, 554);
			this.Controls.Add(this.buttonView);
			this.Controls.Add(this.textBoxView);
			this.Controls.Add(this.panel1);
			this.Name = "Form1";
			this.Text = "Form1";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
            // This must run before Application.Run creates the form, or Windows may scale the
            // window as a bitmap.
            if (Environment.OSVersion.Version.Major >= 6)
                SetProcessDPIAware();
            Application.Run(new Form1());
		}

		private void buttonView_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlgFile		= new OpenFileDialog();
			dlgFile.FileName			= "";
			dlgFile.Filter				= "PDF Files (*.pdf)|*.pdf";
			dlgFile.Title				= "Open PDF File";
			// Cancelling the dialog returns without touching the text box, so the previous report
			// stays visible.
			if (dlgFile.ShowDialog(this) != DialogResult.OK)
				return;

			// Dump form fields
			viewFormFields(dlgFile.FileName);
		}

		private void viewFormFields(string inputFileName)
		{
			// Set to null first so the finally block can tell whether the document object was ever
			// created.
			PDFDocument		oPDF	= null;
			string			sResult	= "";

			try
			{
				FormFields		oFormFields		= null;
				FormField		oFormField		= null;

				oPDF		= new PDFDocument();

				sResult		+= "Form fields info:\r\n";
				
				oPDF.Open(inputFileName);
				oFormFields						= oPDF.FormFields;

				// Fields are fetched by zero-based position, 0 to Count - 1, wrapped in
				// NameOrIndex rather than looked up by name.
				for (int iFormField=0; iFormField<oFormFields.Count; iFormField++)
				{
					oFormField					= oFormFields[new NameOrIndex(iFormField)];

					sResult     				+= "------------------------------------------------\r\n";
					sResult						+= "Name:\t"+oFormField.Name+"\r\n\r\n";
					sResult						+= "Properties:\r\n";
					switch (oFormField.Type)
					{
						case docFormFieldType.DOC_FRMTYPE_TEXT:
							sResult				+= "\tType: Text\r\n";
							// The cast relies on Type matching the runtime interface; a mismatch
							// would throw InvalidCastException, which the PDFDocumentException handler
							// does not catch.
							TextField oTextField				= (TextField)oFormField;
							sResult				+= "\tMultiline: "+oTextField.Multiline+"\r\n";
							sResult				+= "\tPassword: "+oTextField.Password+"\r\n";
							sResult				+= "\tMaxLen: "+oTextField.MaxLen+"\r\n";
							sResult				+= "Value:\r\n";
							if (oTextField.Value.Length > 0)
							{
								// A multiline value is appended as is, keeping its own line breaks
								// and with no tab or added newline.
								if (oTextField.Multiline)
									sResult		+= oTextField.Value;
								else
									sResult		+= "\t"+oTextField.Value+"\r\n";
							}
							else
								sResult			+= "\tN/A\r\n";
							break;
						case docFormFieldType.DOC_FRMTYPE_CHECK:
							sResult				+= "\tType: Check box\r\n";
							CheckField oCheckField				= (CheckField)oFormField;
							sResult				+= printChoiceField(oCheckField);
							break;
						case docFormFieldType.DOC_FRMTYPE_RADIO:
							sResult				+= "\tType: Radio button\r\n";
							RadioField oRadioField				= (RadioField)oFormField;
							sResult				+= "\tNoToggleToOff: "+oRadioField.NoToggleToOff+"\r\n";
							sResult				+= printChoiceField(oRadioField);
							break;
						case docFormFieldType.DOC_FRMTYPE_COMBO:
							sResult				+= "\tType: Combo box\r\n";
							ComboField oComboField				= (ComboField)oFormField;
							// The custom value is shown only when the combo allows one; a
							// non-empty custom value is marked as the selection.
							if (oComboField.CustomValueEnabled)
							{
								string sCustomValue	= oComboField.CustomValue;
								if (sCustomValue.Length > 0)
									sResult		+= "\tCustom Value: "+sCustomValue+" (selected)\r\n";
								else
									sResult		+= "\tCustom Value: N/A\r\n";
							}
							else
								sResult			+= "\tCustom Value: Disabled\r\n";
							sResult				+= printChoiceField(oComboField);
							break;
						case docFormFieldType.DOC_FRMTYPE_LIST:
							sResult				+= "\tType: List box\r\n";
							ListField oListField				= (ListField)oFormField;
							sResult				+= "\tMultiSelect: "+oListField.MultiSelect+"\r\n";
							sResult				+= printChoiceField(oListField);
							break;
						default:
							sResult				+= "\tType: Unknown\r\n";
							break;
					}
				}

				sResult		+= "------------------------------------------------\r\n";
				sResult		+= "Done.\r\n";
			}
			catch (PDFDocumentException oException)
			{
				// This code is the one the SDK raises for an expired licence. The error text is
				// still appended below whatever the user answers.
				if (oException.ErrorCode == docResult.DOC_R_LICENSE_EXPIRED)
				{
					string sMsg = "Your license has expired.\n\n" +
						"Would you like to request a trial extension? Clicking Yes will launch your web browser.";
					if (MessageBox.Show(sMsg, "License Expired", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
					{
						System.Diagnostics.Process.Start("http://www.pdfonline.com/easypdf/sdk/faqs/requesting-trial-extension.htm");
					}
				}
				// The error line is appended after any fields already dumped, so a failure partway
				// still shows the partial report. Exceptions of other types are not caught here,
				// so the text box is then left unchanged.
				sResult			+= "\r\nError: "+oException.Message+" ("+oException.ErrorCode+")\r\n";
			}
			finally
			{
				// The document is closed whether or not an error occurred, but only if the
				// constructor succeeded.
				if (oPDF != null)
					oPDF.Close(false);
			}

			textBoxView.Text= sResult;
		}

		/// <summary>
		/// Builds one line per item, marking selected items with "[o]" and others with "[ ]". For
		/// two items "Yes" (selected) and "No", it returns "Value:", then "\t[o]  Yes" and "\t[ ]
		/// No", each ending in CRLF. With zero items only the "Value:" header is returned.
		/// </summary>
		private string printChoiceField(ChoiceField oField)
		{
			string	sResult		= "";
			sResult				+= "Value:\r\n";
			for (int iChoice=0; iChoice < oField.ItemCount; iChoice++)
			{
				if (oField.get_ItemSelected(iChoice))
					sResult		+= "\t[o] ";
				else
					sResult		+= "\t[ ] ";
				sResult			+= " "+oField.get_ItemValue(iChoice)+"\r\n";
			}

			return sResult;
		}
	}
}
