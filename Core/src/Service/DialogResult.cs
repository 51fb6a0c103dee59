namespace Core.Service {
	public enum DialogResult {
		None,
		OK,
		Cancel,
		Yes,
		No
	}
}
