namespace GaugeBuilder.ViewModel.NewItem
{
	/// <summary>
	/// Palette entry for a new image with an ID, such as a speedometer's needle.
	/// </summary>
	public sealed class NewItemImageWithIDViewModel
	{
	}
}
