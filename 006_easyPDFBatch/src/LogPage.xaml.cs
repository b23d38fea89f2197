/*
 * Shows a scrolling list of per-file results. Add appends a LogItem holding a file name and its
 * result and scrolls it into view, and Clear, also run by the Clear button, empties the list.
 */
using System.Windows.Controls;

namespace easyPDF_Batch
{
	public partial class LogPage : Page
	{
		public LogPage()
		{
			this.InitializeComponent();
		}

		public void Add(string filename, string result)
		{
			this.listViewLog.Items.Add(new LogItem(filename, result));
			this.listViewLog.ScrollIntoView(this.listViewLog.Items[this.listViewLog.Items.Count - 1]);
		}

		public void Clear()
		{
			this.listViewLog.Items.Clear();
		}

		private void buttonClear_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			Clear();
		}
	}

	public class LogItem
	{
		public LogItem(string a_filename, string a_result)
		{
			this.FileName = a_filename;
			this.Result = a_result;
		}

		public string FileName
		{
			get;
			set;
		}
		public string Result
		{
			get;
			set;
		}
	}
}
