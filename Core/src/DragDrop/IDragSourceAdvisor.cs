using System.Windows;

namespace Core.DragDrop
{
    /// <summary>
    /// Tells the drag/drop manager what an element may drag and what travels with it.
    /// </summary>
    public interface IDragSourceAdvisor
    {
        UIElement SourceUI { get; set; }

        DragDropEffects SupportedEffects { get; }

        DataObject GetDataObject(UIElement draggedElement);

        void FinishDrag(UIElement draggedElement, DragDropEffects finalEffects);

        bool IsDraggable(UIElement draggedElement);

        UIElement GetTopContainer();
    }
}
