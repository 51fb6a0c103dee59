namespace Core.Serialization {
	/// <summary>
	/// The JSON body of an update check: what runs here, so the update service can tell whether a
	/// newer installer fits.
	/// </summary>
	public class CheckUpdateRequest {
		public string AppVersion { get; set; }
		public string SuiteVersion { get; set; }
		public string OS { get; set; }
		public string OSVersion { get; set; }
		public bool Framework451 { get; set; }
	}
}
