namespace NumberFormatEditor.ViewModel
{
	/// <summary>
	/// What the shown values are: the database's own default format, a number, or a time.
	/// </summary>
	public enum SourceValueType
	{
		DBDefault,
		Numeric,
		Time
	}
}
