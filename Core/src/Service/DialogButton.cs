namespace Core.Service {
	public enum DialogButton {
		OK,
		OKCancel,
		/// <summary>The same value as OKCancel, under the spelling some callers use.</summary>
		OkCancel = OKCancel,
		YesNo,
		YesNoCancel
	}
}
