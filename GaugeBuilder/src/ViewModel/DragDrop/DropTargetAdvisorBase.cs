/*
 * Base for drop targets. It supplies the adorner drawn during a drag and answers unique-part
 * questions. When a drop completes, it picks the first listed strategy that accepts the dragged
 * element and the target. It converts the screen drop point to gauge coordinates by undoing
 * scroll, zoom, centering and margins, and then applies the strategy. Subclasses supply the
 * strategy list through _GetRelevantStrategies and the adorner through GetAdornerContent.
 */
namespace GaugeBuilder.ViewModel.DragDrop
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Core.DragDrop;
    using Core.Utils;
    using GaugeBuilder.Managers;
    using View.Controls;

    public abstract class DropTargetAdvisorBase : DependencyObject
    {
        /// <summary>
        /// This starts as true and only subclasses can change it.
        /// </summary>
        private bool _applyMouseOffset = true;
        private UIElement _targetUI;

        public abstract FrameworkElement GetAdornerContent(IDataObject obj);

        public UIElement TargetUI
        {
            get { return _targetUI; }
            set
            {
                if (_targetUI == value)
                    return;

                _targetUI = value;
            }
        }

        public bool ApplyMouseOffset
        {
            get { return _applyMouseOffset; }
            protected set { _applyMouseOffset = value; }
        }

        /// <summary>
        /// Builds a semi-transparent rectangle with a dashed outline, painted with a VisualBrush of
        /// the element and sized to the element's rendered size. Anything that is not a
        /// FrameworkElement, including null, yields null.
        /// </summary>
        public static FrameworkElement DrawVisualCopy(object element)
        {
            if (element != null && element is FrameworkElement)
            {
                var _element = element as FrameworkElement;

                var _rec = new System.Windows.Shapes.Rectangle();
                _rec.Stroke = new SolidColorBrush(Colors.Black);
                _rec.StrokeThickness = 1;
                // The outline alternates dashes and gaps of 5 stroke widths each.
                _rec.StrokeDashArray = new DoubleCollection(new List<double>() {5, 5, 5, 5});

                if (_element.Parent is FrameworkElement)
                {
                    var parent = _element.Parent as FrameworkElement;

                    var DataCtx = parent.DataContext;
                    var _imageViewModel = DataCtx as Components.ImageComponentViewModel;
                    // If the parent's DataContext is an image component, the brush shows only the
                    // element. Otherwise the brush shows the whole parent, including whatever the
                    // parent draws around the element.
                    _rec.Fill = (_imageViewModel != null ? new VisualBrush(_element) : new VisualBrush(parent));
                }
                else
                {
                    _rec.Fill = new VisualBrush(_element);
                }

                _rec.Opacity = 0.6;
                // The copy ignores hit testing, so it does not catch mouse events meant for the
                // elements under the cursor.
                _rec.IsHitTestVisible = false;
                _rec.Width = _element.ActualWidth;
                _rec.Height = _element.ActualHeight;

                //clue: when from newitem
                //NOTE: use tostring data context type
                var dataContext = _element.DataContext;
                if (dataContext != null)
                {
                    var type = dataContext.GetType().ToString();
                    // The check matches on the namespace segment of the DataContext's type name.
                    // Any type under a ".NewItem." namespace gets a fixed 50 by 52 copy instead of
                    // its rendered size.
                    if (type.Contains(".NewItem."))
                    {
                        _rec.Width = 50;
                        _rec.Height = 52;
                    }
                }

                return _rec;
            }

            return null;
        }

        private static bool _ViewModelIsUniquePart(object viewModel)
        {
            return false;
        }

        /// <summary>
        /// This is true when the view model, or any ancestor reached through Parent, counts as
        /// unique. The walk stops at the first object that is not a ComponentViewModelBase, such as
        /// a null Parent.
        /// </summary>
        private static bool _AncestorIsUniquePart(object viewModel)
        {
            return (viewModel is Components.ComponentViewModelBase) && (_ViewModelIsUniquePart(viewModel) || _AncestorIsUniquePart((viewModel as Components.ComponentViewModelBase).Parent));
        }

        /// <summary>
        /// Only the direct Parts are checked, not deeper levels. The loop keeps going after a
        /// match, and any object without parts gives false.
        /// </summary>
        public static bool DescendantsContainUniquePart(object viewModel)
        {
            if (viewModel is Components.ViewModelWithParts)
            {
                var unique = false;

                foreach (Components.ComponentViewModelBase child in (viewModel as Components.ViewModelWithParts).Parts)
                    if (_ViewModelIsUniquePart(child))
                        unique = true;

                return unique;
            }
            return false;
        }

        /// <summary>
        /// On the gauge, this looks down at its parts; on any other component, it looks up through
        /// the ancestors. A TargetUI that is not a FrameworkElement gives false.
        /// </summary>
        public bool AllowNewUniquePart()
        {
            var ui = TargetUI;
            if (ui is FrameworkElement)
            {
                //measure ancestors if there is or will be a unique part
                if ((ui as FrameworkElement).DataContext is Components.GaugeComponentViewModel)
                {
                    return !DescendantsContainUniquePart((ui as FrameworkElement).DataContext);
                }
                else
                {
                    return !_AncestorIsUniquePart((ui as FrameworkElement).DataContext);
                }
            }

            return false;
        }

        [System.CLSCompliant(false)]
        protected object _ExtractElement(IDataObject obj)
        {
            // This returns the element that DragSourceAdvisorBase.GetDataObject stored under the
            // shared format name.
            return obj.GetData(DragSourceAdvisorBase.DataObjectName);
        }

        public bool IsValidDataObject(IDataObject obj)
        {
            return obj.GetDataPresent(DragSourceAdvisorBase.DataObjectName);
        }

        public virtual void OnDropCompleted(IDataObject obj, Point dropPoint)
        {
            var toDrop = _ExtractElement(obj);

            var ui = TargetUI as FrameworkElement;
            // The selected strategy already holds the dropped item and the target. If no strategy
            // accepts them, the drop is ignored.
            var selected = SelectDropStrategy(toDrop, ui);
            if (selected != null)
            {
                Point myPoint = dropPoint;

                // Coordinates are converted only when the target contains an ItemsControl;
                // otherwise the raw drop point is used.
                var itemspanel = VisualTreeTypeHelper.FindVisualChild<ItemsControl>(ui);
                if (itemspanel != null && ui != null)
                {
                    // The viewport size plus the maximum scroll extent, halved below, gives the
                    // center of the whole scrollable area.
                    var x = ui.ActualWidth + GaugeBuilderDragDropManager.ScrollViewMaxWidth;
                    var y = ui.ActualHeight + GaugeBuilderDragDropManager.ScrollViewMaxHeight;

                    var offsetPanels = new Point(x / 2, y / 2);

                    var containerBounds = Components.ViewModelWithBounds.GetBoundsFrom(itemspanel.DataContext);
                    var containerwidth = containerBounds.Width * GaugeBuilderDragDropManager.ZoomValue;
                    var containerheight = containerBounds.Height * GaugeBuilderDragDropManager.ZoomValue;
                    var offsetContainer = new Point(containerwidth / 2, containerheight / 2);

                    // This is the gap between the centered scroll area and the centered, zoomed
                    // container. For example, a width of 800 with a maximum scroll of 200 gives a
                    // center of 500. A container 300 wide at zoom 2 is 600 wide, with a center of
                    // 300, so the gap is 200.
                    var finalOffset = new Point(offsetPanels.X - offsetContainer.X, offsetPanels.Y - offsetContainer.Y);

                    // Continuing the example, a drop X of 450 with a horizontal scroll of 50
                    // becomes (450 - 200 + 50) / 2 = 150 in container units.
                    myPoint = new Point((dropPoint.X - finalOffset.X + GaugeBuilderDragDropManager.ScrollViewHorizontalOffset) / GaugeBuilderDragDropManager.ZoomValue, (dropPoint.Y - finalOffset.Y + GaugeBuilderDragDropManager.ScrollViewVerticalOffset) / GaugeBuilderDragDropManager.ZoomValue);

                    var gaugeViewModel = itemspanel.DataContext as Components.GaugeComponentViewModel;

                    if (gaugeViewModel != null)
                    {
                        // This shifts by half of the difference between the right and left
                        // margins. For example, Left 20 and Right 10 move X by -10 + 5 = -5.
                        myPoint.X = (myPoint.X - (gaugeViewModel.MarginBounds.Left) / 2) + ((gaugeViewModel.MarginBounds.Right) / 2);
                        myPoint.Y = (myPoint.Y - (gaugeViewModel.MarginBounds.Top) / 2) + ((gaugeViewModel.MarginBounds.Bottom) / 2);
                    }

                    if (toDrop is TextBlock)
                    {
                        var tb = toDrop as TextBlock;
                        var margin = tb.Margin;

                        // Subtracting the TextBlock's own margin keeps the stored position free of
                        // that margin.
                        myPoint.X = myPoint.X - margin.Left;
                        myPoint.Y = myPoint.Y - margin.Top;
                    }

                    // Moves land only when both coordinates exceed -10, so drops farther left or
                    // above are ignored. Without an ItemsControl, a move strategy is never
                    // applied.
                    if (selected is MoveElementToPointDropStrategy && myPoint.X > -10 && myPoint.Y > -10)
                    {
                        selected.Apply(myPoint);
                    }
                }

                if (!(selected is MoveElementToPointDropStrategy))
                {
                    // Strategies other than the move strategy get the converted point, or the raw
                    // point when no conversion happened.
                    selected.Apply(myPoint);
                }
            }
        }

        public UIElement GetTopContainer()
        {
            return VisualTreeTypeHelper.FindVisualParent<Root>(TargetUI);
        }

        /// <summary>
        /// Select a valid/registered drop operation
        /// </summary>
        [System.CLSCompliant(false)]
        public IDropStrategy SelectDropStrategy(object dropped, object droptarget)
        {
            // Order matters because the first strategy that accepts the pair wins. The base method
            // returns null, which this foreach cannot iterate, so subclasses must override
            // _GetRelevantStrategies.
            var strats = _GetRelevantStrategies();
            foreach (var strategy in strats)
            {
                if (strategy.AreValidItems(dropped, droptarget))
                {
                    // The items are stored on the returned instance, so its Apply acts on this
                    // drop's objects.
                    strategy.SetDroppedItem(dropped);
                    strategy.SetDropTarget(droptarget);
                    return strategy;
                }
            }

            return null;
        }

        [System.CLSCompliant(false)]
        protected virtual IList<IDropStrategy> _GetRelevantStrategies()
        {
            return null;
        }
    }
}
