/*
 * Edits, stores and replays the settings of one 'Add Stamp' step. The page validates and shows the
 * fields, WriteToStream saves them to a stream in a fixed order, and ReadFromStream reads them
 * back in that same order. AddStampInterpreter reads the same sequence three ways: Validate only
 * checks the image path, GenerateCode emits a call through ICodeGenerator, and Run calls the PDF
 * processor handle directly. Every reader must consume fields in the writer's order: image, range,
 * from, to, horizontal and vertical alignment, z-order, horizontal offset, unit, vertical offset,
 * color flag, color, zoom. No vertical unit is stored; each reader reuses the horizontal one.
 */
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Reflection;
using System.Globalization;
using TORMENEX.easyPDF.PDFProcessor;

namespace ProcessorExplorer
{
	/// <summary>
	/// Interaction logic for ProcAddStamp.xaml
	/// </summary>
	public partial class ProcAddStamp : FunctionForm
	{
		public const string FunctionName = "Add Stamp";

		/// <summary>
		/// Captured before any highlighting, so Highlight validation can turn fields back from pink
		/// to their normal background.
		/// </summary>
		private Brush normalTextBoxBackground;

		public ProcAddStamp()
		{
			InitializeComponent();
			normalTextBoxBackground = textBoxImage.Background;
			comboBoxHUnit.SelectedIndex = 0;
			comboBoxVUnit.SelectedIndex = 0;
			comboBoxHAlign.SelectedIndex = 0;
			comboBoxVAlign.SelectedIndex = 0;
			comboBoxZOrder.SelectedIndex = 0;
			UpdateControls();
		}

		private void UpdateControls()
		{
			// Page from and to are editable only for the third range choice; the color fields only
			// while the color checkbox is checked.
			textBoxFrom.IsEnabled = textBoxTo.IsEnabled = labelToPage.IsEnabled = radioButtonRange3.IsChecked == true;
			labelColor1.IsEnabled = labelColor2.IsEnabled = textBoxColor.IsEnabled = buttonColor.IsEnabled = checkBoxColor.IsChecked == true;
		}

		/// <summary>
		/// Accepts exactly six hex digits in either case, e.g. "00ff7F" passes, "#00FF7F" fails on
		/// length and "00FG7F" fails on the G.
		/// </summary>
		private bool ValidateColor(string s)
		{
			if (s.Length != 6)
				return false;
			foreach (var c in s)
				if (!(c >= '0' && c <= '9' || c >= 'A' && c <= 'F' || c >= 'a' && c <= 'f'))
					return false;
			return true;
		}

		/// <summary>
		/// Before the page is loaded, every check is skipped and the form counts as valid. In
		/// MessageBox mode the first failing field shows a message and returns at once. In
		/// Highlight mode every field is checked, failing ones turn pink and passing ones get their
		/// normal background back. Other modes only compute the result. Page from and to are
		/// checked even when the range that uses them is not selected.
		/// </summary>
		public override bool ValidateControls(ValidationMode validationMode)
		{
			if (!IsLoaded)
				return true;

			bool valid = true;

			// Empty text is rejected before File.Exists is asked.
			if (textBoxImage.Text.Length == 0 || !File.Exists(textBoxImage.Text))
			{
				valid = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					MessageBox.Show("'Image file' does not exist");
					return false;
				}
				if (validationMode == ValidationMode.Highlight)
					textBoxImage.Background = Brushes.Pink;
			}
			else
			{
				if (validationMode == ValidationMode.Highlight)
					textBoxImage.Background = normalTextBoxBackground;
			}

			int n;
			if (!int.TryParse(textBoxFrom.Text, out n))
			{
				valid = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					MessageBox.Show("'Page from' must be an integer number");
					return false;
				}
				if (validationMode == ValidationMode.Highlight)
					textBoxFrom.Background = Brushes.Pink;
			}
			else
			{
				if (validationMode == ValidationMode.Highlight)
					textBoxFrom.Background = normalTextBoxBackground;
			}

			if (!int.TryParse(textBoxTo.Text, out n))
			{
				valid = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					MessageBox.Show("'Page to' must be an integer number");
					return false;
				}
				if (validationMode == ValidationMode.Highlight)
					textBoxTo.Background = Brushes.Pink;
			}
			else
			{
				if (validationMode == ValidationMode.Highlight)
					textBoxTo.Background = normalTextBoxBackground;
			}

			double d;
			if (!double.TryParse(textBoxHOffset.Text, out d))
			{
				valid = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					MessageBox.Show("'Horizontal position' must be a number");
					return false;
				}
				if (validationMode == ValidationMode.Highlight)
					textBoxHOffset.Background = Brushes.Pink;
			}
			else
			{
				if (validationMode == ValidationMode.Highlight)
					textBoxHOffset.Background = normalTextBoxBackground;
			}

			if (!double.TryParse(textBoxVOffset.Text, out d))
			{
				valid = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					MessageBox.Show("'Vertical position' must be a number");
					return false;
				}
				if (validationMode == ValidationMode.Highlight)
					textBoxVOffset.Background = Brushes.Pink;
			}
			else
			{
				if (validationMode == ValidationMode.Highlight)
					textBoxVOffset.Background = normalTextBoxBackground;
			}

			if (!ValidateColor(textBoxColor.Text))
			{
				valid = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					MessageBox.Show("'Color' must contain exactly 6 hexadecimal digits");
					return false;
				}
				if (validationMode == ValidationMode.Highlight)
					textBoxColor.Background = Brushes.Pink;
			}
			else
			{
				if (validationMode == ValidationMode.Highlight)
					textBoxColor.Background = normalTextBoxBackground;
			}

			if (!double.TryParse(textBoxZoom.Text, out d))
			{
				valid = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					MessageBox.Show("'Zoom' must be a number");
					return false;
				}
				if (validationMode == ValidationMode.Highlight)
					textBoxZoom.Background = Brushes.Pink;
			}
			else
			{
				if (validationMode == ValidationMode.Highlight)
					textBoxZoom.Background = normalTextBoxBackground;
			}

			return valid;
		}

		public override void ResetControls()
		{
			// Default image is approved.jpg in the entry assembly's folder;
			// AddStampInterpreter.Validate compares against this same path to decide whether a
			// file name is hard-coded.
			textBoxImage.Text = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "approved.jpg");
			radioButtonRange1.IsChecked = true;
			textBoxFrom.Text = "0";
			textBoxTo.Text = "0";
			comboBoxHAlign.SelectedIndex = 0;
			comboBoxVAlign.SelectedIndex = 0;
			comboBoxZOrder.SelectedIndex = 0;
			textBoxHOffset.Text = "1";
			// Both offsets start at unit index 1; the two unit combos mirror each other.
			comboBoxHUnit.SelectedIndex = 1;
			textBoxVOffset.Text = "1";
			comboBoxVUnit.SelectedIndex = 1;
			checkBoxColor.IsChecked = false;
			textBoxColor.Text = "000000";
			textBoxZoom.Text = "100";
		}

		/// <summary>
		/// Must read the fields in the order WriteToStream writes them. A range value other than 1
		/// or 2 selects the third option.
		/// </summary>
		public override void ReadFromStream(FuncReadStream stream)
		{
			textBoxImage.Text = stream.ReadString();
			int r = stream.ReadInt();
			if (r == 1)
				radioButtonRange1.IsChecked = true;
			else if (r == 2)
				radioButtonRange2.IsChecked = true;
			else
				radioButtonRange3.IsChecked = true;
			textBoxFrom.Text = stream.ReadInt().ToString();
			textBoxTo.Text = stream.ReadInt().ToString();
			comboBoxHAlign.SelectedIndex = stream.ReadInt();
			comboBoxVAlign.SelectedIndex = stream.ReadInt();
			comboBoxZOrder.SelectedIndex = stream.ReadInt();
			textBoxHOffset.Text = stream.ReadDouble().ToString();
			comboBoxHUnit.SelectedIndex = stream.ReadInt();
			textBoxVOffset.Text = stream.ReadDouble().ToString();
			// No vertical unit is stored, so it copies the horizontal one.
			comboBoxVUnit.SelectedIndex = comboBoxHUnit.SelectedIndex;
			checkBoxColor.IsChecked = stream.ReadBool();
			// Shows the stored integer as six uppercase hex digits, e.g. 255 becomes "0000FF".
			textBoxColor.Text = string.Format("{0:X6}", stream.ReadInt());
			textBoxZoom.Text = stream.ReadDouble().ToString();
		}

		public override void WriteToStream(FuncWriteStream stream)
		{
			stream.WriteString(textBoxImage.Text);
			int v;
			double d;
			// Range is stored as 1 or 2 after the checked radio button, and as 3 when neither of
			// the first two is checked.
			stream.WriteInt(radioButtonRange1.IsChecked == true ? 1 : radioButtonRange2.IsChecked == true ? 2 : 3);
			// Unparsable text is written as a fallback rather than failing: 0 for pages, offsets
			// and color, and 100 for zoom.
			if (!int.TryParse(textBoxFrom.Text, out v))
				v = 0;
			stream.WriteInt(v);
			if (!int.TryParse(textBoxTo.Text, out v))
				v = 0;
			stream.WriteInt(v);
			stream.WriteInt(comboBoxHAlign.SelectedIndex);
			stream.WriteInt(comboBoxVAlign.SelectedIndex);
			stream.WriteInt(comboBoxZOrder.SelectedIndex);
			if (!double.TryParse(textBoxHOffset.Text, out d))
				d = 0.0;
			stream.WriteDouble(d);
			stream.WriteInt(comboBoxHUnit.SelectedIndex);
			if (!double.TryParse(textBoxVOffset.Text, out d))
				d = 0.0;
			stream.WriteDouble(d);
			stream.WriteBool(checkBoxColor.IsChecked == true);
			// Color text is parsed as hex, so "0000FF" is written as 255.
			if (!int.TryParse(textBoxColor.Text, NumberStyles.HexNumber, CultureInfo.CurrentCulture.NumberFormat, out v))
				v = 0;
			stream.WriteInt(v);
			if (!double.TryParse(textBoxZoom.Text, out d))
				d = 100.0;
			stream.WriteDouble(d);
		}

		public override string GetFunctionName()
		{
			return FunctionName;
		}

		/// <summary>
		/// Supplies the interpreter that reads back what WriteToStream writes.
		/// </summary>
		public override IProgramInterpreter NewInterpreter()
		{
			return new AddStampInterpreter();
		}

		/// <summary>
		/// Shared TextChanged handler that re-runs validation in Highlight mode, so bad fields turn
		/// pink as the user types.
		/// </summary>
		private void textBoxValidate_TextChanged(object sender, TextChangedEventArgs e)
		{
			ValidateControls(ValidationMode.Highlight);
		}

		/// <summary>
		/// Index 0, 1 and 2 map to left, center and right, the same order the interpreter's halign
		/// arrays use.
		/// </summary>
		private void comboBoxHAlign_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			string s = "left";
			if (comboBoxHAlign.SelectedIndex == 1)
				s = "center";
			else if (comboBoxHAlign.SelectedIndex == 2)
				s = "right";
			labelFromH.Content = string.Format("(from page {0})", s);
		}

		private void comboBoxVAlign_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			string s = "top";
			if (comboBoxVAlign.SelectedIndex == 1)
				s = "center";
			else if (comboBoxVAlign.SelectedIndex == 2)
				s = "bottom";
			labelFromV.Content = string.Format("(from page {0})", s);
		}

		/// <summary>
		/// Keeps the units equal by copying each combo's index to the other. Setting an index that
		/// is already selected raises no new SelectionChanged, so the pair stops after one round.
		/// </summary>
		private void comboBoxHUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			comboBoxVUnit.SelectedIndex = comboBoxHUnit.SelectedIndex;
		}

		private void comboBoxVUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			comboBoxHUnit.SelectedIndex = comboBoxVUnit.SelectedIndex;
		}

		private void radioButtonRange_CheckedChanged(object sender, RoutedEventArgs e)
		{
			UpdateControls();
		}

		private void buttonImage_Click(object sender, RoutedEventArgs e)
		{
			Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
			ofd.Filter = "Image files (JPEG, BMP)|*.jpg;*.jpeg;*.bmp";
			ofd.FileName = textBoxImage.Text;
			if (ofd.ShowDialog() == true)
			{
				textBoxImage.Text = ofd.FileName;
			}
		}

		private void buttonColor_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog();
			int v;
			if (!int.TryParse(textBoxColor.Text, NumberStyles.HexNumber, CultureInfo.CurrentCulture.NumberFormat, out v))
				v = 0;
			// Swaps the low and high bytes, so the text's last two digits become the red part of
			// the dialog color. For example, "0000FF" gives v = 0xFF, which is swapped to
			// 0xFF0000, and FromArgb reads that as pure red.
			cd.Color = System.Drawing.Color.FromArgb((v & 0xff) << 16 | (v & 0xff00) | (v & 0xff0000) >> 16);
			if (cd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// Drops alpha and swaps the bytes back, so picking pure red writes "0000FF" again.
				v = cd.Color.ToArgb() & 0xffffff;
				textBoxColor.Text = string.Format("{0:X6}", ((v & 0xff) << 16 | (v & 0xff00) | (v & 0xff0000) >> 16));
			}
		}
	}

	/// <summary>
	/// Turns a stream written by ProcAddStamp.WriteToStream into a check, generated source or a
	/// direct processor call; each method reads from the stream's current position.
	/// </summary>
	class AddStampInterpreter : IProgramInterpreter
	{
		/// <summary>
		/// Reads only the image string. Any path other than the default approved.jpg beside the
		/// entry assembly sets hardcodedFilenamesPresent. The result is true only for a non-empty
		/// path to an existing file.
		/// </summary>
		public bool Validate(FuncReadStream stream, ref bool hardcodedFilenamesPresent)
		{
			string image = stream.ReadString();
			if (image != Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "approved.jpg"))
				hardcodedFilenamesPresent = true;
	
			return image.Length > 0 && File.Exists(image);
		}

		/// <summary>
		/// Reads every field, then emits one AddStamp or AddStamp2 call on the handle variable and
		/// returns the generator's text.
		/// </summary>
		public string GenerateCode(FuncReadStream stream, ICodeGenerator code, ref bool pageCountKnown)
		{
			string image = stream.ReadString();
			int range = stream.ReadInt();
			int pageFrom = stream.ReadInt();
			int pageTo = stream.ReadInt();
			int halign = stream.ReadInt();
			int valign = stream.ReadInt();
			int zorder = stream.ReadInt();
			double hoffset = stream.ReadDouble();
			int hunit = stream.ReadInt();
			double voffset = stream.ReadDouble();
			int vunit = hunit;
			bool setcolor = stream.ReadBool();
			uint color = (uint)stream.ReadInt();
			double zoom = stream.ReadDouble();

			// A negative page number means the last page. The first function that needs it
			// declares pageCount from GetPageCount and sets pageCountKnown, so later steps sharing
			// the flag reuse that variable instead of declaring it again.
			if (pageFrom < 0 || pageTo < 0)
			{
				if (!pageCountKnown)
				{
					code.DeclareAndAssign("int", "pageCount");
					code.Call("handle", "GetPageCount");
					code.End();
					pageCountKnown = true;
				}
			}

			// Range 3 passes explicit from and to pages to AddStamp2. Ranges 1 and 2 pass a single
			// bool to AddStamp, false for 1 and true for 2.
			code.Call("handle", range == 3 ? "AddStamp2" : "AddStamp");
			code.ArgString(image);
			if (range == 1)
				code.ArgBool(false);
			else if (range == 2)
				code.ArgBool(true);
			else
			{
				if (pageFrom < 0)
					code.ArgVariable("pageCount - 1");
				else
					code.ArgInt(pageFrom);
				if (pageTo < 0)
					code.ArgVariable("pageCount - 1");
				else
					code.ArgInt(pageTo);
			}
			// Index order matches the combo boxes, so a stored halign of 2 emits
			// PRC_STAMP_HPOS_RIGHT.
			string[] halignValues = new string[] { "PRC_STAMP_HPOS_LEFT", "PRC_STAMP_HPOS_CENTER", "PRC_STAMP_HPOS_RIGHT" };
			string[] valignValues = new string[] { "PRC_STAMP_VPOS_TOP", "PRC_STAMP_VPOS_CENTER", "PRC_STAMP_VPOS_BOTTOM" };
			string[] zorderValues = new string[] { "PRC_STAMP_ZORDER_TOP", "PRC_STAMP_ZORDER_BOTTOM" };
			code.ArgEnum("prcStampHPosition", halignValues[halign]);
			code.ArgEnum("prcStampVPosition", valignValues[valign]);
			code.ArgEnum("prcStampZOrder", zorderValues[zorder]);
			// Offsets are emitted with their unit index unchanged, unlike Run, which converts
			// them.
			code.ArgDimension(hoffset, hunit);
			code.ArgDimension(voffset, vunit);
			// Without the color flag, the all-ones value 0xffffffff is passed in place of the
			// stored color.
			if (setcolor)
				code.ArgColor(color);
			else
				code.ArgColor(0xffffffff);
			code.ArgDouble(zoom);
			code.End();

			return code.ToString();
		}

		/// <summary>
		/// Performs what GenerateCode emits, but directly on the given handle with resolved values.
		/// </summary>
		public void Run(FuncReadStream stream, PDFProcessorHandle handle)
		{
			string image = stream.ReadString();
			int range = stream.ReadInt();
			int pageFrom = stream.ReadInt();
			int pageTo = stream.ReadInt();
			int halign = stream.ReadInt();
			int valign = stream.ReadInt();
			int zorder = stream.ReadInt();
			double hoffset = stream.ReadDouble();
			int hunit = stream.ReadInt();
			double voffset = stream.ReadDouble();
			int vunit = hunit;
			bool setcolor = stream.ReadBool();
			uint color = (uint)stream.ReadInt();
			if (!setcolor)
				color = 0xffffffff;
			double zoom = stream.ReadDouble();

			// Negative pages resolve to the last page, e.g. -1 in a 10-page document becomes 9.
			if (pageFrom < 0)
				pageFrom = handle.GetPageCount() - 1;
			if (pageTo < 0)
				pageTo = handle.GetPageCount() - 1;
			// Unit 0 leaves the offset as it is, unit 1 multiplies by 72 and unit 2 by 72/25.4. So
			// 1 at unit 1 becomes 72, and 25.4 at unit 2 also becomes 72.
			if (hunit == 1)
				hoffset = hoffset * 72.0;
			else if (hunit == 2)
				hoffset = hoffset * 72.0 / 25.4;
			if (vunit == 1)
				voffset = voffset * 72.0;
			else if (vunit == 2)
				voffset = voffset * 72.0 / 25.4;
			prcStampHPosition[] halignValues = new prcStampHPosition[] { prcStampHPosition.PRC_STAMP_HPOS_LEFT, prcStampHPosition.PRC_STAMP_HPOS_CENTER, prcStampHPosition.PRC_STAMP_HPOS_RIGHT };
			prcStampVPosition[] valignValues = new prcStampVPosition[] { prcStampVPosition.PRC_STAMP_VPOS_TOP, prcStampVPosition.PRC_STAMP_VPOS_CENTER, prcStampVPosition.PRC_STAMP_VPOS_BOTTOM };
			prcStampZOrder[] zorderValues = new prcStampZOrder[] { prcStampZOrder.PRC_STAMP_ZORDER_TOP, prcStampZOrder.PRC_STAMP_ZORDER_BOTTOM };

			// Same split as GenerateCode: range 3 uses the explicit page span, otherwise range 2
			// becomes true for AddStamp.
			if (range == 3)
				handle.AddStamp2(image, pageFrom, pageTo, halignValues[halign], valignValues[valign], zorderValues[zorder], hoffset, voffset, color, zoom);
			else
				handle.AddStamp(image, range == 2, halignValues[halign], valignValues[valign], zorderValues[zorder], hoffset, voffset, color,zoom);
		}
	}
}
