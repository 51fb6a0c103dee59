namespace GaugeBuilder.ViewModel.NewItem
{
	/// <summary>
	/// Palette entry for a new range of an icon, shown with an image.
	/// </summary>
	public sealed class NewItemRangeViewModel
	{
	}
}
