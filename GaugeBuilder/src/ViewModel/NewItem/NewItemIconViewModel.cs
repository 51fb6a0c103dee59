namespace GaugeBuilder.ViewModel.NewItem
{
	/// <summary>
	/// Palette entry for a new icon.
	/// </summary>
	public sealed class NewItemIconViewModel
	{
	}
}
