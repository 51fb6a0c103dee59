/*
 * Moves an existing component to the drop point as a command registered with CommandAdvisor. It
 * accepts any FrameworkElement whose DataContext is a component view model, and it ignores the
 * target. Apply first records the element's rendered size on tick and tick value view models, then
 * rounds the point and issues the move.
 */
namespace GaugeBuilder.ViewModel.DragDrop
{
    using System;
    using System.Windows;
    using Command;
    using ViewModel.Components;

    internal class MoveElementToPointDropStrategy : Core.DragDrop.IDropStrategy
    {
        private ComponentViewModelBase _dropped;
        private FrameworkElement _droppedElement;

        public bool AreValidItems(object dropped, object droptarget)
        {
            return (dropped is FrameworkElement) && ((dropped as FrameworkElement).DataContext is ComponentViewModelBase);
        }

        public void SetDroppedItem(object dropped)
        {
            // If the object does not match, the fields set by an earlier call stay unchanged.
            if ((dropped is FrameworkElement) && ((dropped as FrameworkElement).DataContext is ComponentViewModelBase))
            {
                _droppedElement = dropped as FrameworkElement;
                _dropped = (dropped as FrameworkElement).DataContext as ComponentViewModelBase;
            }
        }

        public void SetDropTarget(object dropTarget)
        {
        }

        /// <summary>
        /// SetDroppedItem must have run first, because _dropped and _droptarget are read here.
        /// </summary>
        public void Apply(Point dropPoint)
        {
            var tick = _dropped as TickComponentViewModel;
            var tickValue = _dropped as TickValueComponentViewModel;
            if (tick != null)
            {
                // The size comes from the dragged element's rendered ActualWidth and ActualHeight,
                // not from the model.
                tick.ElementWidth = _droppedElement.ActualWidth;
                tick.ElementHeight = _droppedElement.ActualHeight;
            }
            else if (tickValue != null)
            {
                tickValue.ElementWidth = _droppedElement.ActualWidth;
                tickValue.ElementHeight = _droppedElement.ActualHeight;
            }

            // The point is rounded to whole units.
            Point roundedPoint = new Point(Math.Round(dropPoint.X), Math.Round(dropPoint.Y));
            if (_dropped is GaugeBuilder.Model.Components.IHaveOffset)
            {
                var rawoffset = (_dropped as GaugeBuilder.Model.Components.IHaveOffset).GetOffset();
            }

            // Math.Round uses its default to-even rule, so (12.5, 7.6) becomes (12, 8). The
            // command is added to CommandAdvisor before Do runs.
            MoveViewModelWithBoundsCommand moveCommand = new MoveViewModelWithBoundsCommand(_dropped, roundedPoint);
            CommandAdvisor.Default.Add(moveCommand);
            moveCommand.Do();
        }

        public void ApplyToCenter(Point dropPoint)
        {
            Apply(dropPoint);
        }
    }
}
