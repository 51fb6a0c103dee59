/*
 * Shared base for typed drop strategies. It resolves the raw dropped and target objects to view
 * models of TDropped and TDropTarget. AreValidItems accepts a pair only when both resolve to
 * non-null. Subclasses act on the stored _dropped and _droptarget.
 */
namespace GaugeBuilder.ViewModel.DragDrop
{
    using System.Windows;
    using ViewModel.Components;

    internal abstract class DropStrategyBase<TDropped, TDropTarget> : Core.DragDrop.IDropStrategy
    {
        protected TDropped _dropped;
        protected TDropTarget _droptarget;

        public abstract void Apply(Point dropPoint);
        public abstract void ApplyToCenter(Point dropPoint);

        public bool AreValidItems(object dropped, object droptarget)
        {
            return ComponentViewModelBase.GetViewModelFromElement<TDropped>(dropped) != null && ComponentViewModelBase.GetViewModelFromElement<TDropTarget>(droptarget) != null;
        }

        public void SetDroppedItem(object dropped)
        {
            _dropped = ComponentViewModelBase.GetViewModelFromElement<TDropped>(dropped);
        }

        public void SetDropTarget(object dropTarget)
        {
            _droptarget = ComponentViewModelBase.GetViewModelFromElement<TDropTarget>(dropTarget);
        }
    }
}
