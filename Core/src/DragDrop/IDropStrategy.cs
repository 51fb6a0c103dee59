using System.Windows;

namespace Core.DragDrop
{
    /// <summary>
    /// What happens when a dropped item meets a drop target.
    /// </summary>
    public interface IDropStrategy
    {
        bool AreValidItems(object dropped, object droptarget);

        void SetDroppedItem(object dropped);

        void SetDropTarget(object dropTarget);

        void Apply(Point dropPoint);

        void ApplyToCenter(Point dropPoint);
    }
}
