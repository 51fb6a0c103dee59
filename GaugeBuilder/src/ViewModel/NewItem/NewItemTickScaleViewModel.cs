namespace GaugeBuilder.ViewModel.NewItem
{
	/// <summary>
	/// Palette entry for a new tick scale.
	/// </summary>
	public sealed class NewItemTickScaleViewModel
	{
	}
}
