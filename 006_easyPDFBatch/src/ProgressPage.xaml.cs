/*
 * Shows batch conversion status on a WPF page: Watching hides all progress details,
 * UpdateFilesProgress shows the current file and overall percentage, and UpdatePageProgress shows
 * a page number that the next file update hides again.
 */
using System.Windows;
using System.Windows.Controls;

namespace easyPDF_Batch
{
	public partial class ProgressPage : Page
	{
		public ProgressPage()
		{
			InitializeComponent();
		}

		public void Watching()
		{
			labelMessage.Text = "Waiting for input documents...";

			labelFile.Visibility = System.Windows.Visibility.Collapsed;
			labelPage.Visibility = System.Windows.Visibility.Collapsed;
			progressBar.Visibility = System.Windows.Visibility.Collapsed;
			labelPercent.Visibility = System.Windows.Visibility.Collapsed;
		}

		public void Canceling()
		{
			labelMessage.Text = "Conversion cancelled, please wait while the last operation is finished...";
		}

		public void UpdateFilesProgress(string filename, int fileIndex, int filesCount)
		{
			labelMessage.Text = string.Format("Converting \"{0}\"", filename);
			labelFile.Text = string.Format("File {0} of {1}", fileIndex, filesCount);

			// The percentage counts finished files, so file 3 of 4 gives (3-1)*100/4 = 50, and
			// zero files gives 0 instead of dividing by zero.
			int percentage = filesCount == 0 ? 0 : (fileIndex - 1) * 100 / filesCount;

			labelPercent.Text = string.Format("{0}%", percentage);
			progressBar.Value = percentage;

			labelFile.Visibility = System.Windows.Visibility.Visible;
			labelPage.Visibility = System.Windows.Visibility.Collapsed;
			// The bar and percentage are shown only when more than one file is queued.
			progressBar.Visibility = labelPercent.Visibility = filesCount > 1 ? Visibility.Visible : Visibility.Collapsed;
		}

		public void UpdatePageProgress(int pageNumber)
		{
			labelPage.Text = string.Format(", Page {0}", pageNumber);
			labelPage.Visibility = System.Windows.Visibility.Visible;
		}
	}
}
