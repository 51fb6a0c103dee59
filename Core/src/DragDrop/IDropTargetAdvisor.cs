using System.Windows;

namespace Core.DragDrop
{
    /// <summary>
    /// Tells the drag/drop manager what an element accepts, how the preview looks and what a drop
    /// does.
    /// </summary>
    public interface IDropTargetAdvisor
    {
        UIElement TargetUI { get; set; }

        bool ApplyMouseOffset { get; }

        bool PixelSnapEnabled { get; }

        int PixelSnapDistance { get; }

        bool IsValidDataObject(IDataObject obj);

        void OnDropCompleted(IDataObject obj, Point dropPoint);

        FrameworkElement GetAdornerContent(IDataObject obj);

        UIElement GetTopContainer();
    }
}
