namespace GaugeBuilder.ViewModel.NewItem
{
	/// <summary>
	/// Palette entry for a new speedometer; it is built around a needle image.
	/// </summary>
	public sealed class NewItemSpeedometerViewModel
	{
	}
}
