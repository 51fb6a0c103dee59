/*
 * Adds a newly built component to a drop target's parts when an item is dropped. Both entry points
 * build a fresh view model for TDropped through the selected factory. They place it, add it to the
 * target and announce it with a PartAddedMessage. Nothing happens unless the target is a
 * ViewModelWithParts. Apply places the item at the drop point, while ApplyToCenter places it at
 * the gauge's center or at the origin. Both shift by the item's initial offset when it has one.
 */
namespace GaugeBuilder.ViewModel.DragDrop
{
    using System.Windows;
    using GaugeBuilder.Model.Components;
    using GaugeBuilder.Model.Message;
    using GaugeBuilder.ViewModel.Components;

    internal sealed class AddDropStrategy<TDropped, TDropTarget> : DropStrategyBase<TDropped, TDropTarget>
        where TDropTarget : ComponentViewModelBase
    {
        /// <summary>
        /// This holds the resource found on the main window after the first successful lookup, so
        /// later drops skip the resource search. A failed lookup leaves it null and is retried next
        /// time.
        /// </summary>
        private NewItemDragSourceAdvisor _cached = null;

        public override void Apply(Point dropPoint)
        {
            // Both fields are set through SetDroppedItem and SetDropTarget in the base class. If
            // either resolved to null, the drop does nothing.
            if (_dropped != null && _droptarget != null)
            {
                var factory = FactorySelector.SelectFactory();
                // The factory builds an item matching TDropped from the dropped object. A null
                // result means no part is added.
                var viewModelInstance = FactorySelector.BuildNewItemOfType(factory, typeof(TDropped), _dropped);

                if ((viewModelInstance != null) && (_droptarget is ViewModelWithParts))
                {
                    //NOTE:
                    //Get the view model being dragged
                    //check if there is a newitemdragsourceadvisor?
                    //has offset? if true, then offset the drop point
                    //then move it to the new position
                    if (_cached == null)
                        _cached = Application.Current.MainWindow.TryFindResource("_NewItemDragSourceAdvisor") as NewItemDragSourceAdvisor;

                    if (viewModelInstance is IHaveOffset)
                    {
                        // For example, a drop at (100, 50) with an offset of (-10, -5) places the
                        // item at (90, 45).
                        var offset = (viewModelInstance as IHaveOffset).GetInitialOffset();
                        dropPoint.X = dropPoint.X + offset.X;
                        dropPoint.Y = dropPoint.Y + offset.Y;
                    }

                    // The item is positioned before AddPart, so it enters the target already at
                    // its final place.
                    ViewModelWithBounds.MoveTo(viewModelInstance, dropPoint);
                    (_droptarget as ViewModelWithParts).AddPart(viewModelInstance);

                    // The message is sent after the add, so receivers find the part already in its
                    // parent.
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<PartAddedMessage>(new Model.Message.PartAddedMessage(viewModelInstance));
                }
            }
        }

        public override void ApplyToCenter(Point dropPoint)
        {
            if (_dropped != null && _droptarget != null)
            {
                //Restriction: The Dropping should be in the top left corner of the element
                dropPoint = new Point();

                var factory = FactorySelector.SelectFactory();
                var viewModelInstance = FactorySelector.BuildNewItemOfType(factory, typeof(TDropped), _dropped);

                if ((viewModelInstance != null) && (_droptarget is ViewModelWithParts))
                {
                    //NOTE:
                    //has offset? if true, then offset the drop point
                    //then move it to the new position

                    if (viewModelInstance is IHaveOffset)
                    {
                        // The center is taken from the main gauge's bounds, not from the drop
                        // target's bounds. For example, a gauge of 200 by 100 with an offset of
                        // (-10, -5) gives (90, 45). Without IHaveOffset the point stays at (0, 0).
                        var rect = ViewModelWithBounds.GetBoundsFrom(MainWindow.MainWindowViewModel.GaugeViewModel);
                        var offset = (viewModelInstance as IHaveOffset).GetInitialOffset();

                        dropPoint.X = (rect.Width / 2) + offset.X;
                        dropPoint.Y = (rect.Height / 2) + offset.Y;
                    }

                    ViewModelWithBounds.MoveTo(viewModelInstance, dropPoint);
                    (_droptarget as ViewModelWithParts).AddPart(viewModelInstance);

                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<PartAddedMessage>(new Model.Message.PartAddedMessage(viewModelInstance));
                }
            }
        }
    }
}
