/*
 * Selection advisor that points SelectedItems at MainWindowViewModel.SelectedElements and returns
 * a NullAdorner built for its Source.
 */
using Core.Selection;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Documents;

namespace GaugeBuilder.ViewModel.Selection
{
	[CLSCompliant(false)]
	public class DefaultSelectionAdvisor : AbstractSelectionAdvisor
	{
		public DefaultSelectionAdvisor() : base()
		{
			this.SelectedItems = MainWindowViewModel.SelectedElements;
		}

		public override Adorner CreateAdorner()
		{
			// Source must be a UIElement; any other non-null object makes this cast throw.
			return new Core.Adorner.NullAdorner((UIElement)this.Source);
		}
	}
}
