namespace GaugeBuilder.ViewModel.NewItem
{
	/// <summary>
	/// Palette entry for a new tick value of a tick scale.
	/// </summary>
	public sealed class NewItemTickValueViewModel
	{
	}
}
