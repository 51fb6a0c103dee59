using System.Collections.Generic;

namespace Core.Command
{
	/// <summary>
	/// Several commands done and undone as one step: Do runs them in the order they were added,
	/// Undo undoes them in reverse order.
	/// </summary>
	public class CompositeCommand : ICommand
	{
		private readonly List<ICommand> _commands = new List<ICommand>();

		public void Add(ICommand command)
		{
			_commands.Add(command);
		}

		public void Do()
		{
			foreach (var command in _commands)
				command.Do();
		}

		public void Undo()
		{
			for (var i = _commands.Count - 1; i >= 0; i--)
				_commands[i].Undo();
		}
	}
}
