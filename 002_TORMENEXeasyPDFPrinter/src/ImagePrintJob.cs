namespace TORMENEX.easyPDF.Printer
{
	/// <summary>
	/// Image files (JPEG, PNG, GIF, TIFF, EMF) converted natively; the remote object (id 24 on
	/// the Printer) takes the plain PrintJob members only.
	/// </summary>
	public class ImagePrintJob : PrintJob
	{
		internal ImagePrintJob(IPC a_c, int a_id) : base(a_c, a_id)
		{
		}
	}
}
