namespace GaugeBuilder.ViewModel.NewItem
{
	/// <summary>
	/// Palette entry for a new tick of a tick scale.
	/// </summary>
	public sealed class NewItemTickViewModel
	{
	}
}
