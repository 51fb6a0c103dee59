namespace GaugeBuilder.ViewModel.DragDrop
{
    using System.Windows;
    using Core.DragDrop;
    using NewItem;

    /// <summary>
    /// The drag source of the palette: an entry whose DataContext is a NewItem view model is
    /// dragged as a copy, so the palette keeps it.
    /// </summary>
    public class NewItemDragSourceAdvisor : DragSourceAdvisorBase, IDragSourceAdvisor
    {
        public override DragDropEffects SupportedEffects
        {
            get { return DragDropEffects.Copy; }
        }

        public new bool IsDraggable(UIElement draggedElement)
        {
            var element = draggedElement as FrameworkElement;
            return element != null && element.DataContext != null
                && element.DataContext.GetType().Namespace == typeof(NewItemImageViewModel).Namespace;
        }
    }
}
