/*
 * Provides WPF message boxes, exception reports, a busy cursor, file dialogs and a text input
 * dialog, converting the neutral DialogButton, DialogIcon and DialogResult enums to and from their
 * WPF counterparts. Filter pairs a description with a mask, and ParseString and EncodeFilters
 * convert between Filter arrays and the pipe-separated string that file dialogs use. The message
 * helpers and ShowException all end in ShowDialog, which runs on the application's dispatcher when
 * one exists and parents the box to the constructor's window or else to the active window. Busy
 * and Ready share one counter, so they must be called in pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Core.Service.InputDialog.View;
using Core.Service.InputDialog.ViewModel;
using Microsoft.Win32;

namespace Core.Service {

	/// <summary>
	/// One description/mask pair of a file dialog filter.
	/// </summary>
	[ComVisible(false)]
	public struct Filter {
		public string Description;
		public string Mask;

		public Filter(string Description, string Mask) {
			this.Description = Description;
			this.Mask = Mask;
		}

		/// <summary>
		/// Pairs items in order, so "Text|*.txt|All|*.*" gives two filters. With an odd item count,
		/// e.g. three, Length &gt;&gt; 1 is 1 and the trailing item is dropped; an empty string
		/// splits to one item and gives no filters.
		/// </summary>
		public static Filter[] ParseString(string source) {
			string[] list = source.Split('|');
			int index = 0;
			int step = 0;
			var result = new Filter[list.Length >> 1];
			while(index < result.Length) {
				result[index] = new Filter(list[step], list[step + 1]);
				index++;
				step += 2;
			}
			return result;
		}
	}

	/// <summary>
	/// The default UI service for a WPF application.
	/// </summary>
	[ComVisible(false)]
	public class UIServiceWpf : IUIService {
		/// <summary>
		/// Optional fixed owner window. When it is null, each dialog looks up the active window,
		/// and Close throws.
		/// </summary>
		private readonly Window _activeWindow;
		public UIServiceWpf(Window activeWindow = null) {
			_activeWindow = activeWindow;
		}

		public void ShowErrorMessage(string Caption, string Message) {
			ShowDialog(Caption, Message, DialogButton.OK, DialogIcon.Error);
		}

		public void ShowMessage(string Caption, string Message) {
			ShowDialog(Caption, Message, DialogButton.OK, DialogIcon.Information);
		}

		public void ShowException(Exception e) {
			ShowException("Error", e);
		}

		/// <summary>
		/// The text lists each exception's message from outermost to innermost, then the whole
		/// exception graph, gzip-compressed and base64-encoded after a short header, so the dialog
		/// text can be copied as a whole.
		/// </summary>
		public void ShowException(string Caption, Exception e) {
			StringBuilder content = new StringBuilder();
			for(Exception x = e; x != null; x = x.InnerException) {
				content.AppendLine(x.Message);
				content.AppendLine();
			}
			content.AppendLine("Exception data:");
			try {
				using(MemoryStream exceptionData = new MemoryStream()) {
					// leaveOpen is true so the MemoryStream survives disposing the gzip stream,
					// which must be disposed first to flush the compressed bytes before the buffer
					// is read.
					using(GZipStream gzip = new GZipStream(exceptionData, CompressionMode.Compress, true)) {
						byte[] header = Encoding.UTF8.GetBytes("EXC:1");
						gzip.Write(header, 0, header.Length);
						BinaryFormatter bf = new BinaryFormatter();
						// BinaryFormatter throws SerializationException if any exception in the graph
						// is not serializable; the dialog then shows that reason in place of the data.
						bf.Serialize(gzip, e);
					}
					// GetBuffer can be longer than the written data, so only Length bytes are
					// encoded.
					content.AppendLine(Convert.ToBase64String(exceptionData.GetBuffer(), 0, (int)exceptionData.Length));
				}
			} catch(SerializationException x) {
				content.AppendLine(x.Message);
			}
			content.AppendLine();
			content.AppendLine("Press Ctrl-C to copy all contents of this dialog to the clipboard");
			ShowDialog(Caption, content.ToString(), DialogButton.OK, DialogIcon.Error);
		}

		/// <summary>
		/// Nesting counter: the wait cursor is set on the 0 to 1 step and cleared on the 1 to 0
		/// step, so nested Busy/Ready pairs keep it until the outermost Ready.
		/// </summary>
		private int _busyCount = 0;
		public void Busy() {
			if(_busyCount == 0)
				Mouse.OverrideCursor = Cursors.Wait;
			_busyCount++;
		}

		public void Ready() {
			_busyCount--;
			if(_busyCount == 0)
				Mouse.OverrideCursor = null;
		}

		public void Close() {
			if(_activeWindow != null) {
				_activeWindow.Close();
				return;
			}
			throw new NotSupportedException();
		}

		public void RefreshCommands() {
			CommandManager.InvalidateRequerySuggested();
		}

		/// <summary>
		/// The lambda writes result through the closure. Dispatcher.Invoke is synchronous, so
		/// result is set before it is converted; with no Application the box is shown on the
		/// calling thread.
		/// </summary>
		public DialogResult ShowDialog(string Caption, string Message, DialogButton Button, DialogIcon Icon) {
			MessageBoxResult result = MessageBoxResult.OK;
			Action showDialogWork = () => {
				Window parent = GetActiveWindow();
				if(parent == null) //If no window could be found, call the non-parental version of the API in case it does something special
					result = MessageBox.Show(Message, Caption, DialogButton2Wpf(Button), DialogIcon2Wpf(Icon));
				else {
					result = MessageBox.Show(parent, Message, Caption, DialogButton2Wpf(Button), DialogIcon2Wpf(Icon));
				}
			};
			if(Application.Current != null) {
				Application.Current.Dispatcher.Invoke(showDialogWork);
			} else {
				showDialogWork();
			}
			return Wpf2DialogResult(result);
		}

		/// <summary>
		/// DefaultFilter is zero-based while FilterIndex is one-based, hence the +1. FileName
		/// changes only when the user confirms.
		/// </summary>
		public bool SaveDialog(string Caption, string InitialDirectory, ref string FileName, string DefaultExtension, bool OverwritePrompt, Filter[] Filters, int DefaultFilter = 0) {
			SaveFileDialog s = new SaveFileDialog() {
				Title = Caption,
				FileName = FileName,
				DefaultExt = DefaultExtension,
				OverwritePrompt = OverwritePrompt,
				InitialDirectory = InitialDirectory,
				Filter = EncodeFilters(Filters),
				FilterIndex = DefaultFilter + 1
			};
			// ShowDialog returns bool?, so both false and null count as cancel.
			if(s.ShowDialog() != true) {
				return false;
			}
			FileName = s.FileName;
			return true;
		}

		public bool OpenDialog(string Caption, string InitialDirectory, ref string FileName, string DefaultExtension, bool MustExist, Filter[] Filters, int DefaultFilter = 0) {
			OpenFileDialog s = new OpenFileDialog() {
				Title = Caption,
				FileName = FileName,
				DefaultExt = DefaultExtension,
				CheckFileExists = MustExist,
				InitialDirectory = InitialDirectory,
				Filter = EncodeFilters(Filters),
				FilterIndex = DefaultFilter + 1,
				Multiselect = false
			};
			if(s.ShowDialog() != true)
				return false;
			FileName = s.FileName;
			return true;
		}

		/// <summary>
		/// Multi-select variant: FileNames is set to null on cancel.
		/// </summary>
		public bool OpenDialog(string Caption, string InitialDirectory, string FileName, out string[] FileNames, string DefaultExtension, bool MustExist, Filter[] Filters, int DefaultFilter = 0) {
			OpenFileDialog s = new OpenFileDialog() {
				Title = Caption,
				FileName = FileName,
				DefaultExt = DefaultExtension,
				CheckFileExists = MustExist,
				InitialDirectory = InitialDirectory,
				Filter = EncodeFilters(Filters),
				FilterIndex = DefaultFilter + 1,
				Multiselect = true
			};
			if(s.ShowDialog() == true) {
				FileNames = s.FileNames;
				return true;
			}
			FileNames = null;
			return false;
		}

		public bool InputDialog(string Caption, string Message, ref string Text) {
			// Uses a validator that returns null for every input.
			return InputDialog(Caption, Message, ref Text, s => null);
		}

		/// <summary>
		/// The submit callback keeps the entered text and sets submitted, while the cancel callback
		/// only closes the view, so Text is left unchanged unless the user submits. Cleanup runs in
		/// finally even if showing the view throws.
		/// </summary>
		public bool InputDialog(string Caption, string Message, ref string Text, Func<string, string> Validator) {
			//Request that the view's contents be loaded and used as the dialog's content
			string newText = Text;
			bool submitted = false;
			var view = new InputDialogView();
			var vm = new InputDialogViewModel(s => {
				newText = s;
				submitted = true;
				view.Close();
			}, () => {
				view.Close();
			}, Validator) {
				MessageText = Message,
				TitleText = Caption,
				Text = Text
			};
			try {
				view.DataContext = vm;
				view.ShowDialog();
				//If the user submitted the dialog, commit the new type parameters
				if(!submitted) {
					return false;
				}
				Text = newText;
				return true;
			} finally {
				vm.Cleanup();
			}
		}

		/// <summary>
		/// Lookup order: the constructor's window, then null when there is no Application, then the
		/// application window whose handle equals the Win32 active window. It returns null when
		/// none matches, for example when the active window belongs to another process.
		/// </summary>
		private Window GetActiveWindow() {
			if(_activeWindow != null) {
				return _activeWindow;
			}
			if(Application.Current == null) {
				return null;
			}
			IntPtr active = PInvoke.GetActiveWindow();
			return Application.Current.Windows.OfType<Window>().SingleOrDefault(window => new WindowInteropHelper(window).Handle == active);
		}

		/// <summary>
		/// Each of these converters throws ArgumentException for a value it does not map.
		/// </summary>
		private MessageBoxButton DialogButton2Wpf(DialogButton button) {
			switch(button) {
				case DialogButton.OK: return MessageBoxButton.OK;
				case DialogButton.OKCancel: return MessageBoxButton.OKCancel;
				case DialogButton.YesNo: return MessageBoxButton.YesNo;
				case DialogButton.YesNoCancel: return MessageBoxButton.YesNoCancel;
			}
			throw new ArgumentException();
		}

		private MessageBoxImage DialogIcon2Wpf(DialogIcon icon) {
			switch(icon) {
				case DialogIcon.Asterisk: return MessageBoxImage.Asterisk;
				case DialogIcon.Error: return MessageBoxImage.Error;
				case DialogIcon.Exclamation: return MessageBoxImage.Exclamation;
				case DialogIcon.Hand: return MessageBoxImage.Hand;
				case DialogIcon.Information: return MessageBoxImage.Information;
				case DialogIcon.None: return MessageBoxImage.None;
				case DialogIcon.Question: return MessageBoxImage.Question;
				case DialogIcon.Stop: return MessageBoxImage.Stop;
				case DialogIcon.Warning: return MessageBoxImage.Warning;
			}
			throw new ArgumentException();
		}

		private DialogResult Wpf2DialogResult(MessageBoxResult result) {
			switch(result) {
				case MessageBoxResult.Cancel: return DialogResult.Cancel;
				case MessageBoxResult.No: return DialogResult.No;
				case MessageBoxResult.None: return DialogResult.None;
				case MessageBoxResult.OK: return DialogResult.OK;
				case MessageBoxResult.Yes: return DialogResult.Yes;
			}
			throw new ArgumentException();
		}

		/// <summary>
		/// Filters ("Text", "*.txt") and ("All", "*.*") encode to "Text|*.txt|All|*.*". An empty
		/// sequence gives "".
		/// </summary>
		private string EncodeFilters(IEnumerable<Filter> Filters) {
			StringBuilder result = new StringBuilder();
			foreach(Filter filter in Filters) {
				if(result.Length > 0)
					result.Append("|");
				result.AppendFormat("{0}|{1}", filter.Description, filter.Mask);
			}
			return result.ToString();
		}
	}
}
