namespace GaugeBuilder.ViewModel.DragDrop
{
    using System.Collections.Generic;
    using System.Windows;
    using Core.DragDrop;
    using GaugeBuilder.Helpers;
    using GaugeBuilder.ViewModel.Components;
    using GaugeBuilder.ViewModel.NewItem;

    /// <summary>
    /// Chooses the strategy for items that no drop target advisor knows: palette items dropped on
    /// the gauge, and image files dropped on the selected part.
    /// </summary>
    internal static class UnknownDropTargetHelper
    {
        /// <summary>
        /// A new speedometer, icon, image or tick scale dropped on the gauge is added to it. The
        /// answer depends only on the two items, so asking twice gives the same strategy.
        /// </summary>
        public static IDropStrategy UnknownItemDroppedOnto(object dropped, object droptarget)
        {
            return _Select(dropped, droptarget,
                new AddDropStrategy<NewItemSpeedometerViewModel, GaugeComponentViewModel>(),
                new AddDropStrategy<NewItemIconViewModel, GaugeComponentViewModel>(),
                new AddDropStrategy<NewItemImageViewModel, GaugeComponentViewModel>(),
                new AddDropStrategy<NewItemTickScaleViewModel, GaugeComponentViewModel>());
        }

        /// <summary>
        /// An image given by its file, dropped on a part: inside the gauge, or next to a tick
        /// scale, icon, speedometer or image, as the drop target advisors place a new image.
        /// </summary>
        public static IDropStrategy NewItemDroppedOnto(IHaveFilePath newItem, ComponentViewModelBase target)
        {
            // The strategies read view models from the DataContext of the dragged elements.
            return _Select(new FrameworkElement { DataContext = newItem }, new FrameworkElement { DataContext = target },
                new AddDropStrategy<NewItemImageViewModel, GaugeComponentViewModel>(),
                new AddAfterSelfDropStrategy<NewItemImageViewModel, TickScaleComponentViewModel>(),
                new AddAfterSelfDropStrategy<NewItemImageViewModel, IconComponentViewModel>(),
                new AddAfterSelfDropStrategy<NewItemImageViewModel, SpeedometerComponentViewModel>(),
                new AddAfterSelfDropStrategy<NewItemImageViewModel, ImageComponentViewModel>());
        }

        private static IDropStrategy _Select(object dropped, object droptarget, params IDropStrategy[] strategies)
        {
            foreach (var strategy in strategies)
            {
                if (strategy.AreValidItems(dropped, droptarget))
                {
                    strategy.SetDroppedItem(dropped);
                    strategy.SetDropTarget(droptarget);
                    return strategy;
                }
            }
            return null;
        }
    }
}
