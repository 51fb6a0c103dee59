using System;

namespace Core.Service {
	/// <summary>
	/// Dialogs, message boxes and the busy cursor, as the application asks for them.
	/// </summary>
	public interface IUIService {
		void ShowErrorMessage(string Caption, string Message);
		void ShowMessage(string Caption, string Message);
		void ShowException(Exception e);
		void ShowException(string Caption, Exception e);
		void Busy();
		void Ready();
		void Close();
		void RefreshCommands();
		DialogResult ShowDialog(string Caption, string Message, DialogButton Button, DialogIcon Icon);
		bool SaveDialog(string Caption, string InitialDirectory, ref string FileName, string DefaultExtension, bool OverwritePrompt, Filter[] Filters, int DefaultFilter = 0);
		bool OpenDialog(string Caption, string InitialDirectory, ref string FileName, string DefaultExtension, bool MustExist, Filter[] Filters, int DefaultFilter = 0);
		bool OpenDialog(string Caption, string InitialDirectory, string FileName, out string[] FileNames, string DefaultExtension, bool MustExist, Filter[] Filters, int DefaultFilter = 0);
		bool InputDialog(string Caption, string Message, ref string Text);
		bool InputDialog(string Caption, string Message, ref string Text, Func<string, string> Validator);
	}
}
