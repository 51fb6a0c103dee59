namespace Core.Serialization {
	/// <summary>
	/// The update service's answer: whether an update is available, an optional message, and the
	/// installer's address with its command-line parameters.
	/// </summary>
	public class CheckUpdateResult {
		public bool Available { get; set; }
		public string Message { get; set; }
		public string Url { get; set; }
		public string Parameters { get; set; }
	}
}
