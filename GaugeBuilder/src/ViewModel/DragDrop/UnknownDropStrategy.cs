/*
 * Fallback strategy that delegates to whatever UnknownDropTargetHelper.UnknownItemDroppedOnto
 * returns for the dropped item and the target. It accepts a pair only when the helper yields a
 * strategy. It asks the helper again on each Apply or ApplyToCenter and does nothing if no
 * strategy comes back.
 */
namespace GaugeBuilder.ViewModel.DragDrop
{
    using System.Windows;
    using IDropStrategy = Core.DragDrop.IDropStrategy;

    internal class UnknownDropStrategy : IDropStrategy
    {
        private object _dropped;
        private object _droptarget;

        public bool AreValidItems(object dropped, object droptarget)
        {
            var strategy = UnknownDropTargetHelper.UnknownItemDroppedOnto(dropped, droptarget);
            return strategy != null;
        }

        public void SetDroppedItem(object dropped)
        {
            _dropped = dropped;
        }

        public void SetDropTarget(object dropTarget)
        {
            _droptarget = dropTarget;
        }

        public void Apply(Point dropPoint)
        {
            // The helper is queried again with the stored objects instead of reusing the strategy
            // found in AreValidItems.
            var strategy = UnknownDropTargetHelper.UnknownItemDroppedOnto(_dropped, _droptarget);
            if (strategy != null)
                strategy.Apply(dropPoint);
        }

        public void ApplyToCenter(Point dropPoint)
        {
            var strategy = UnknownDropTargetHelper.UnknownItemDroppedOnto(_dropped, _droptarget);
            if (strategy != null)
                strategy.ApplyToCenter(dropPoint);
        }
    }
}
