namespace GaugeBuilder.ViewModel.DragDrop
{
    using System.Windows;
    using GaugeBuilder.Model.Components;
    using GaugeBuilder.Model.Message;
    using GaugeBuilder.ViewModel.Components;

    /// <summary>
    /// Builds the part for a palette item and adds it next to the target, right after it in the
    /// target's parent, never inside the target.
    /// </summary>
    internal sealed class AddAfterSelfDropStrategy<TDropped, TDropTarget> : DropStrategyBase<TDropped, TDropTarget>
        where TDropTarget : ComponentViewModelBase
    {
        public override void Apply(Point dropPoint)
        {
            _AddAfterTarget(dropPoint);
        }

        /// <summary>
        /// As AddDropStrategy does: a part with an offset goes to the centre of the gauge, any
        /// other to the top left corner.
        /// </summary>
        public override void ApplyToCenter(Point dropPoint)
        {
            _AddAfterTarget(new Point(), true);
        }

        private void _AddAfterTarget(Point dropPoint, bool toCenter = false)
        {
            var parent = _droptarget == null ? null : _droptarget.Parent as ViewModelWithParts;
            if (_dropped == null || parent == null)
                return;

            var viewModelInstance = FactorySelector.BuildNewItemOfType(FactorySelector.SelectFactory(), typeof(TDropped), _dropped);
            if (viewModelInstance == null)
                return;

            if (viewModelInstance is IHaveOffset)
            {
                if (toCenter)
                {
                    var rect = ViewModelWithBounds.GetBoundsFrom(MainWindow.MainWindowViewModel.GaugeViewModel);
                    dropPoint = new Point(rect.Width / 2, rect.Height / 2);
                }
                var offset = (viewModelInstance as IHaveOffset).GetInitialOffset();
                dropPoint.X = dropPoint.X + offset.X;
                dropPoint.Y = dropPoint.Y + offset.Y;
            }

            ViewModelWithBounds.MoveTo(viewModelInstance, dropPoint);
            ViewModelWithParts.AddToSibling(viewModelInstance, _droptarget);
            parent.Parts.Move(parent.Parts.IndexOf(viewModelInstance), parent.Parts.IndexOf(_droptarget) + 1);

            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<PartAddedMessage>(new PartAddedMessage(viewModelInstance));
        }
    }
}
