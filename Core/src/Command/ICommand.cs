namespace Core.Command
{
	/// <summary>
	/// One undoable step of the designer.
	/// </summary>
	public interface ICommand
	{
		void Do();

		void Undo();
	}
}
