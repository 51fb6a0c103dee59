using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace Core.Service.InputDialog.ViewModel {
	/// <summary>
	/// Asks for one line of text. Submit hands the text on only when the validator returns null;
	/// otherwise its message is shown and the dialog stays open. Cancel only closes.
	/// </summary>
	public class InputDialogViewModel : ViewModelBase {
		private readonly Action<string> _submit;
		private readonly Action _cancel;
		private readonly Func<string, string> _validator;

		public InputDialogViewModel(Action<string> submit, Action cancel, Func<string, string> validator) {
			_submit = submit;
			_cancel = cancel;
			_validator = validator;
			SubmitCommand = new RelayCommand(Submit);
			CancelCommand = new RelayCommand(() => _cancel());
		}

		private string _titleText;
		public string TitleText {
			get { return _titleText; }
			set { Set(() => TitleText, ref _titleText, value); }
		}

		private string _messageText;
		public string MessageText {
			get { return _messageText; }
			set { Set(() => MessageText, ref _messageText, value); }
		}

		private string _text;
		public string Text {
			get { return _text; }
			set { Set(() => Text, ref _text, value); }
		}

		private string _validationMessage;
		public string ValidationMessage {
			get { return _validationMessage; }
			private set { Set(() => ValidationMessage, ref _validationMessage, value); }
		}

		public RelayCommand SubmitCommand { get; private set; }

		public RelayCommand CancelCommand { get; private set; }

		private void Submit() {
			ValidationMessage = _validator == null ? null : _validator(Text);
			if(ValidationMessage == null)
				_submit(Text);
		}
	}
}
