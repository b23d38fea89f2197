namespace PrinterExplorer
{
    /// <summary>
    /// Unit codes as the unit combo boxes and PaperUtils.ConvertToPt read them: 0 is points.
    /// </summary>
    public static class QuantityUnits
    {
        public const int Inch = 1;
        public const int Millimeter = 2;
    }
}
