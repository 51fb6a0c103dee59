/*
 * Carries only a settable FilePath, exposed through IHaveFilePath.
 */
using GaugeBuilder.Helpers;

namespace GaugeBuilder.ViewModel.NewItem
{
	public sealed class NewItemImageViewModel : IHaveFilePath
	{
		public string FilePath
		{
			get;
			set;
		}
	}
}
