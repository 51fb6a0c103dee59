using System.Runtime.InteropServices;
using System.Windows;

namespace Core.Selection
{
	/// <summary>
	/// Attached to a selectable element through SelectionManager: Source is that element, Overlay
	/// the one adorner shown while it is selected, and SelectedItems the selection it takes part in.
	/// </summary>
	[ComVisible( false )]
	public abstract class AbstractSelectionAdvisor
	{
		protected AbstractSelectionAdvisor()
		{
			SelectedItems = new SelectedElementsCollection<FrameworkElement>();
		}

		public FrameworkElement Source { get; set; }

		public System.Windows.Documents.Adorner Overlay { get; set; }

		public SelectedElementsCollection<FrameworkElement> SelectedItems { get; set; }

		public abstract System.Windows.Documents.Adorner CreateAdorner();
	}
}
