/*
 * Makes elements selectable through an attached advisor property. Attaching an advisor records the
 * element as its Source and hooks the element's left mouse button, and detaching unhooks it. A
 * click makes the clicked element's advisor the single current advisor, moves the
 * collection-change subscription to it, and replaces its selected items with just that element.
 * Changes to that list then drive the overlays: each added element gets an adorner from its
 * advisor, placed in the adorner layer above the advisor's Source, and each removed element has
 * that adorner taken out. The current advisor and a re-entry flag are static, so every element
 * using this class shares one selection.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Collections.Specialized;
using System.Runtime.InteropServices;

namespace Core.Selection
{
	/// <summary>
	/// Proples a FrameworkElement to be a selectable item, i.e. drag+drop capable, multi selection, etc.
	/// </summary>
	/// <remarks>The FrameworkElement is defined in the property 'SelectionAdvisorProperty'.</remarks>
	[ComVisible( false )]
	public static class SelectionManager
	{
		/// <summary>
		/// Proples a FrameworkElement to be a selectable item, i.e. drag+drop capable, multi selection, etc. 
		/// </summary>
		/// <remarks>The FrameworkElement is defined in the property data itself.</remarks>
		public static readonly DependencyProperty SelectionAdvisorProperty = DependencyProperty.RegisterAttached( "SelectionAdvisor", typeof( AbstractSelectionAdvisor ), typeof( SelectionManager ), new FrameworkPropertyMetadata( _OnSelectionAdvisorPropertyChanged ) );

		#region PropertyChanged callbacks

		/// <summary>
		/// Attaches a selection advisor to the given element.
		/// </summary>
		/// <param name="depObj"></param>
		/// <param name="advisor"></param>
		public static void SetSelectionAdvisor( DependencyObject depObj, AbstractSelectionAdvisor advisor )
		{
			depObj.SetValue( SelectionAdvisorProperty, advisor );
		}
		public static AbstractSelectionAdvisor GetSelectionAdvisor( DependencyObject depObj )
		{
			// Null means no advisor is attached; the mouse handler and the adorner helpers treat
			// that as nothing to do.
			return depObj.GetValue( SelectionAdvisorProperty ) as AbstractSelectionAdvisor;
		}

		/// <summary>
		/// PropertyChanged callback for SelectionAdvisorProperty.
		/// </summary>
		/// <param name="depObj"></param>
		/// <param name="e"></param>
		static void _OnSelectionAdvisorPropertyChanged( DependencyObject depObj, DependencyPropertyChangedEventArgs e )
		{
			FrameworkElement feDragSource = depObj as FrameworkElement;

			// Only changes to and from null are handled; assigning a different advisor over an
			// existing one leaves the mouse hook as it was and does not set the new advisor's
			// Source.
			if( e.NewValue != null && e.OldValue == null ) {
				AbstractSelectionAdvisor dsAdvisor = e.NewValue as AbstractSelectionAdvisor;

				// Source is the element itself, so the adorner helpers later look up the layer
				// above this very element.
				dsAdvisor.Source = feDragSource;

				feDragSource.MouseLeftButtonDown += MouseLeftButtonDown;
			}
			else if( e.NewValue == null && e.OldValue != null ) {
				// The property already reads null here, so the old advisor is handed over.
				_RemoveAdornerFromSelection( feDragSource, e.OldValue as AbstractSelectionAdvisor );

				feDragSource.MouseLeftButtonDown -= MouseLeftButtonDown;
			}
		}
		#endregion

		#region Event Handling

		/// <summary>
		/// The advisor whose selection list is currently watched; it is replaced on every click and
		/// becomes null after a click on an element without an advisor.
		/// </summary>
		static AbstractSelectionAdvisor _CurrentAdvisor;

		/// <summary>
		/// Guards against re-entry: a click that arrives while a selection update is running is
		/// ignored.
		/// </summary>
		static bool _IsProcessing;

		/// <summary>
		/// MouseLeftButtonDown is part-of and used by what refers to a 'selection common advisor'. Every AbstractSelectionAdvisor is able to select partial items of this 'selection'.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public static void MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
		{
			// Raise is no longer needed:
			e.Handled = true;

			if( !_IsProcessing ) {
				_IsProcessing = true;

				// The subscription is dropped before the new advisor is looked up, so clicking the
				// same element again still leaves exactly one handler attached.
				if( _CurrentAdvisor != null )
					_CurrentAdvisor.SelectedItems.Elements.CollectionChanged -= _AdornAndBringIntoView;

				_CurrentAdvisor = GetSelectionAdvisor( sender as DependencyObject );

				if( _CurrentAdvisor != null ) {
					_CurrentAdvisor.SelectedItems.Elements.CollectionChanged += _AdornAndBringIntoView;

					_RemoveOrAddSelectedItem( sender );
				}

				_IsProcessing = false;
			}
		}

		/// <summary>
		/// Clears the list of selected items of the current advisor and adds the given item to it.
		/// </summary>
		/// <param name="selectedItem"></param>
		static void _RemoveOrAddSelectedItem( object selectedItem )
		{
				// Items are removed one at a time from the front until the list is empty, so a
				// clicked element that was already selected is removed and then added again.
				while( _CurrentAdvisor.SelectedItems.Count > 0 )
					_CurrentAdvisor.SelectedItems.RemoveAt( 0 );

			// After the clearing loop the Contains check cannot match; a sender that is not a
			// FrameworkElement leaves the selection empty.
			if( selectedItem is FrameworkElement && !_CurrentAdvisor.SelectedItems.Contains( selectedItem as FrameworkElement ) )
				_CurrentAdvisor.SelectedItems.Add( selectedItem as FrameworkElement );
		}
		#endregion

		#region Helper Functions

		/// <summary>
		/// Does necessary checks and then adds and removes the adorners.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		static void _AdornAndBringIntoView( object sender, NotifyCollectionChangedEventArgs e )
		{
			// Add all new ones
			if( e.NewItems != null && e.NewItems.Count > 0 ) {
				// New items are adorned before old ones are removed.
				foreach( object n in e.NewItems )
					_CreateAndAddAdornerToSelection( n as FrameworkElement );
			}
			if( e.OldItems != null ) {
				// Remove all
				foreach( object o in e.OldItems )
					_RemoveAdornerFromSelection( o as FrameworkElement );
			}
		}

		/// <summary>
		/// Does necessary checks and creates a new adorner for the selected framework element. This adorner is added to the adorner layer.
		/// </summary>
		/// <param name="adornedControl"></param>
		static void _CreateAndAddAdornerToSelection( FrameworkElement adornedControl )
		{
			AbstractSelectionAdvisor dsAdvisor = GetSelectionAdvisor( adornedControl );
			if( dsAdvisor == null )
				return;

			// An advisor holds at most one overlay, so an element whose advisor already shows one
			// gets no second adorner.
			if( dsAdvisor.Overlay != null )
				return;

			if( dsAdvisor.Source != null ) {	// Should be the main layout grid (LayoutRoot) which should have the adorner layer

				// Create new overlay and overwrite the old one:
				dsAdvisor.Overlay = null;
				dsAdvisor.Overlay = dsAdvisor.CreateAdorner();
				dsAdvisor.Overlay.DataContext = adornedControl.DataContext;	// Set the overlay DataContext to the same object as selection; adorners created in an ISelectionAdvisor can only be used for adorning one single framework element, thats why they are set up seperately for each selected item

				// Without an adorner layer the overlay is created and kept, but it is not shown.
				AdornerLayer aLayer = AdornerLayer.GetAdornerLayer( dsAdvisor.Source );
				if( aLayer != null )
					aLayer.Add( dsAdvisor.Overlay );
			}
		}

		/// <summary>
		/// Removes the adorner from the selection visuals and dependency adorner layer. The overlay of the advisor will be set to null afterwards.
		/// </summary>
		/// <param name="adornedControl"></param>
		static void _RemoveAdornerFromSelection( FrameworkElement adornedControl, AbstractSelectionAdvisor dsAdvisor = null )
		{
			dsAdvisor = dsAdvisor ?? GetSelectionAdvisor( adornedControl );
			if( dsAdvisor != null && dsAdvisor.Overlay != null ) {	// Selection advisor does not have to be a valid overlay adorner producer; maybe the selected item just uses the mouse event
				if( dsAdvisor.Source != null && dsAdvisor.Overlay != null ) {
					AdornerLayer aLayer = AdornerLayer.GetAdornerLayer( dsAdvisor.Source );

					if( aLayer != null ) {
						// Overlay is cleared only after it has been taken out of a layer, which
						// lets a later selection create a new one.
						aLayer.Remove( dsAdvisor.Overlay );
						dsAdvisor.Overlay = null;
					}
				}
				// Requests a re-render of the element once its overlay has been handled.
				adornedControl.InvalidateVisual();
			}
		}
		#endregion
	}
}
