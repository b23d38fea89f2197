/*
 * Plain data holder that pairs a paper-size caption with its integer size code and a metric flag.
 * The constructor only copies its three arguments into public fields.
 */
namespace easyPDF_Batch
{
    //****************************************************************************
    // PaperSize class
    //****************************************************************************
    public class PaperSize
    {
        public bool MetricPaper;
        public string Caption;
        public int SizeCode;

        public PaperSize(bool a_MetricPaper, string a_Caption, int a_SizeCode)
        {
            MetricPaper = a_MetricPaper;
            Caption = a_Caption;
            SizeCode = a_SizeCode;
        }
    }
}
