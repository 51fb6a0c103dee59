/*
 * Drag source for moving existing components. It offers Move as its effect and treats an element
 * as draggable when the element's DataContext is a component view model.
 */
namespace GaugeBuilder.ViewModel.DragDrop
{
    using System.Windows;
    using Core.DragDrop;
    using ViewModel.Components;

    public class MoveDragSourceAdvisor : DragSourceAdvisorBase, IDragSourceAdvisor
    {
        public override DragDropEffects SupportedEffects
        {
            get { return DragDropEffects.Move; }
        }

        public new bool IsDraggable(UIElement draggedElement)
        {
            // A null element, or one that is not a FrameworkElement, is not draggable.
            if (draggedElement != null && draggedElement is FrameworkElement)
            {
                var element = draggedElement as FrameworkElement;

                // check for validity
                return (element.DataContext is ComponentViewModelBase);
            }

            return false;
        }
    }
}
