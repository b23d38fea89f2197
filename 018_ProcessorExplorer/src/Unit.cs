namespace ProcessorExplorer
{
	/// <summary>
	/// Unit indices of the position combo boxes; index 0 is points.
	/// </summary>
	public enum Unit
	{
		Inch = 1,
		Millimeter = 2
	}
}
