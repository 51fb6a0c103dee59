namespace Core.Service {
	public enum DialogIcon {
		Asterisk,
		Error,
		Exclamation,
		Hand,
		Information,
		None,
		Question,
		Stop,
		Warning
	}
}
