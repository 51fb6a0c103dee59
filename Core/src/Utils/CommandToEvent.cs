/*
 * Adapts ICommand to two events so handlers can be attached without subclassing. CanExecute starts
 * as true and handlers may clear it, and CanExecuteChanged forwards to
 * CommandManager.RequerySuggested, so re-querying follows WPF's global requery.
 */
using System;
using System.Windows.Input;

namespace Core.Utils {
	/// <summary>
	/// Assignable implementation of Icommand that triggers event handlers assigned to it.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class CommandToEvent : ICommand {
		public event EventHandler<CommandExecuteEventArgs> Execute;
		public event EventHandler<CommandCanExecuteEventArgs> CanExecute;

		/// <summary>
		/// With no handler the command is enabled; with several handlers the last one to set
		/// CanExecute decides.
		/// </summary>
		bool ICommand.CanExecute(object parameter) {
			if(CanExecute == null)
				return true;
			var arg = new CommandCanExecuteEventArgs() { Data = parameter, CanExecute = true };
			CanExecute(this, arg);
			return arg.CanExecute;
		}

		public event EventHandler CanExecuteChanged {
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		void ICommand.Execute(object parameter) {
			Execute(this, new CommandExecuteEventArgs() { Data = parameter });
		}

		public class CommandExecuteEventArgs : EventArgs {
			public object Data { get; set; }
		}
		public class CommandCanExecuteEventArgs : CommandExecuteEventArgs {
			public bool CanExecute { get; set; }
		}
	}
}
