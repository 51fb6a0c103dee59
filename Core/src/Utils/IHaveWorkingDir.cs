namespace Core.Utils {
	/// <summary>
	/// An object that holds a working directory handed over to it.
	/// </summary>
	public interface IHaveWorkingDir {
		WorkingDir WorkingDir { get; }
	}
}
