namespace CsvFile
{
	/// <summary>
	/// How an empty line is treated when reading a CSV file.
	/// </summary>
	public enum EmptyLineBehavior
	{
		/// <summary>
		/// Declared order fixes the values 0 to 3; keep it if values are stored.
		/// </summary>
		NoColumns,
		EmptyColumn,
		Ignore,
		EndOfFile,
	}
}
