/*
 * Drop strategy that passes the dropped component and the target to
 * ViewModelWithParts.MoveIfSameParent. The drop point is ignored, and ApplyToCenter does the same
 * as Apply.
 */
namespace GaugeBuilder.ViewModel.DragDrop
{
    using System.Windows;
    using ViewModel.Components;

    internal sealed class MoveDropStrategy<TDropped, TDropTarget> : DropStrategyBase<TDropped, TDropTarget> where TDropped : ComponentViewModelBase where TDropTarget : ComponentViewModelBase
    {
        public override void Apply(Point dropPoint)
        {
            if (_dropped != null && _droptarget != null)
                ViewModelWithParts.MoveIfSameParent(_dropped, _droptarget);
        }

        public override void ApplyToCenter(Point dropPoint)
        {
            Apply(dropPoint);
        }
    }
}
