/*
 * Provides drag and drop through attached properties that bind advisor objects to elements.
 * Setting an advisor subscribes the element's preview mouse or drag events. On the source side,
 * mouse down records where the element was grabbed, and moving past the system drag threshold
 * starts DoDragDrop with that grab offset stored in the data object. On the target side, drag
 * enter selects the advisor and shows a zoom-scaled preview adorner, drag over moves it with
 * optional snapping, and leave or drop removes it. A drop reports the point corrected by the grab
 * offset. All state is static, so one drag is tracked at a time.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Core.Adorner;
using Core.DragDrop;

namespace GaugeBuilder.Managers
{
    public static class GaugeBuilderDragDropManager
    {
        /// <summary>
        /// Set from outside and read during a drag to scale the grab offset and the preview. At its
        /// default of 0, the preview is scaled to nothing and the offset is ignored.
        /// </summary>
        public static double ZoomValue;
        public static double ScrollViewVerticalOffset;
        public static double ScrollViewHorizontalOffset;
        public static double ScrollViewMaxWidth;
        public static double ScrollViewMaxHeight;
        
        /// <summary>
        /// Setting this on a UIElement hooks the drag-source mouse handlers through
        /// _OnDragSourceAdvisorChanged.
        /// </summary>
        public static readonly DependencyProperty DragSourceAdvisorProperty =
            DependencyProperty.RegisterAttached(
                "DragSourceAdvisor",
                typeof(IDragSourceAdvisor),
                typeof(GaugeBuilderDragDropManager),
                new FrameworkPropertyMetadata(_OnDragSourceAdvisorChanged));

        public static readonly DependencyProperty DropTargetAdvisorProperty =
            DependencyProperty.RegisterAttached(
                "DropTargetAdvisor",
                typeof(IDropTargetAdvisor),
                typeof(GaugeBuilderDragDropManager),
                new FrameworkPropertyMetadata(_OnDropTargetAdvisorChanged));

        /// <summary>
        /// The data-format key under which the grab offset travels in the drag data object.
        /// </summary>
        private static readonly string _DragOffsetFormat = "DnD.DragOffset";
        /// <summary>
        /// The advisor of the element where the current drag started; set on mouse down.
        /// </summary>
        private static IDragSourceAdvisor _CurrentDragSourceAdvisor { get; set; }
        /// <summary>
        /// The advisor of the target being dragged over; set on drag enter and used by every other
        /// target handler.
        /// </summary>
        private static IDropTargetAdvisor _CurrentDropTargetAdvisor { get; set; }
        /// <summary>
        /// The last cursor position over the target, in that target's coordinates.
        /// </summary>
        private static Point _adornerPosition;

        #region Advisor properties

        public static void SetDragSourceAdvisor(DependencyObject depObj, IDragSourceAdvisor advisor)
        {
            depObj.SetValue(DragSourceAdvisorProperty, advisor);
        }


        public static void SetDropTargetAdvisor(DependencyObject depObj, IDropTargetAdvisor advisor)
        {
            depObj.SetValue(DropTargetAdvisorProperty, advisor);
        }


        public static IDragSourceAdvisor GetDragSourceAdvisor(DependencyObject depObj)
        {
            return depObj.GetValue(DragSourceAdvisorProperty) as IDragSourceAdvisor;
        }


        public static IDropTargetAdvisor GetDropTargetAdvisor(DependencyObject depObj)
        {
            return depObj.GetValue(DropTargetAdvisorProperty) as IDropTargetAdvisor;
        }

        #endregion Advisor properties

        #region Event handling

        /// <summary>
        /// Handlers are added only on a change from null to an advisor and removed only on a change
        /// back to null. Replacing one advisor with another changes no subscriptions and does not
        /// set SourceUI on the new advisor. The owner is cast to UIElement.
        /// </summary>
        private static void _OnDragSourceAdvisorChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
        {
            var dragSource = depObj as UIElement;
            if (args.NewValue != null && args.OldValue == null)
            {
                dragSource.PreviewMouseLeftButtonDown += _DragSource_PreviewMouseLeftButtonDown;
                dragSource.PreviewMouseMove += _DragSource_PreviewMouseMove;
                dragSource.PreviewMouseUp += _DragSource_PreviewMouseUp;
                var advisor = args.NewValue as IDragSourceAdvisor;
                advisor.SourceUI = dragSource;
            }
            else if (args.NewValue == null && args.OldValue != null)
            {
                dragSource.PreviewMouseLeftButtonDown -= _DragSource_PreviewMouseLeftButtonDown;
                dragSource.PreviewMouseMove -= _DragSource_PreviewMouseMove;
                dragSource.PreviewMouseUp -= _DragSource_PreviewMouseUp;
            }
        }

        private static void _OnDropTargetAdvisorChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
        {
            var dropTarget = depObj as UIElement;
            if (args.NewValue != null && args.OldValue == null)
            {
                dropTarget.PreviewDragEnter += _DropTarget_PreviewDragEnter;
                dropTarget.PreviewDragOver += _DropTarget_PreviewDragOver;
                dropTarget.PreviewDragLeave += _DropTarget_PreviewDragLeave;
                dropTarget.PreviewDrop += _DropTarget_PreviewDrop;
                // WPF raises drag events on an element only when AllowDrop is true.
                dropTarget.AllowDrop = true;

                var advisor = args.NewValue as IDropTargetAdvisor;
                advisor.TargetUI = dropTarget;
            }
            else if (args.NewValue == null && args.OldValue != null)
            {
                dropTarget.PreviewDragEnter -= _DropTarget_PreviewDragEnter;
                dropTarget.PreviewDragOver -= _DropTarget_PreviewDragOver;
                dropTarget.PreviewDragLeave -= _DropTarget_PreviewDragLeave;
                dropTarget.PreviewDrop -= _DropTarget_PreviewDrop;
                dropTarget.AllowDrop = false;
            }
        }

        private static void _DropTarget_PreviewDrop(object sender, DragEventArgs e)
        {
            _UpdateEffects(e);
            
            // The drop point is moved back by the grab offset scaled by zoom. With the cursor at
            // (200,150), an offset inside the adorner of (10,5) and zoom 2, it gives (180,140).
            var dropPoint = e.GetPosition(sender as UIElement);
            var offset = e.GetPosition(_adorner);
            dropPoint.X -= offset.X * GaugeBuilderDragDropManager.ZoomValue;
            dropPoint.Y -= offset.Y * GaugeBuilderDragDropManager.ZoomValue;
            _RemovePreviewAdorner();
            
            // Cleared so the next drag does not start with this offset.
            _offsetPoint = new Point(0,0);
            // Data that is not valid only removes the preview; OnDropCompleted is not called.
            if (_CurrentDropTargetAdvisor.IsValidDataObject(e.Data) == true)
            {
                _CurrentDropTargetAdvisor.OnDropCompleted(e.Data, dropPoint);
            }

            e.Handled = true;
        }

        private static void _DropTarget_PreviewDragLeave(object sender, DragEventArgs e)
        {
            _UpdateEffects(e);
            _RemovePreviewAdorner();
            e.Handled = true;
        }

        private static void _DropTarget_PreviewDragOver(object sender, DragEventArgs e)
        {
            _UpdateEffects(e);
            // The stored position drives _MoveAdorner and the snap calculation.
            _adornerPosition = e.GetPosition(sender as UIElement);

            if (_CurrentDropTargetAdvisor.PixelSnapEnabled == true)
            {
                _MoveAdornerToNearestSnapPosition(_CurrentDropTargetAdvisor.PixelSnapDistance);
            }
            else
            {
                _MoveAdorner();
            }
            e.Handled = true;
        }

        private static void _DropTarget_PreviewDragEnter(object sender, DragEventArgs e)
        {
            // The advisor of the element being entered becomes current, which is why enter must
            // precede the over, leave and drop handlers.
            _CurrentDropTargetAdvisor = GetDropTargetAdvisor(sender as DependencyObject);
            _UpdateEffects(e);
            
            _offsetPoint = new Point();
            // The offset is applied only when the advisor asks for it and the data carries one;
            // otherwise the preview's corner sits at the cursor.
            if (_CurrentDropTargetAdvisor.ApplyMouseOffset == true && e.Data.GetData(_DragOffsetFormat) != null)
                _offsetPoint = (Point) e.Data.GetData(_DragOffsetFormat);
            
            _CreateAndAddPreviewAdorner(sender as UIElement, e.Data);
            
            e.Handled = true;
        }


        /// <summary>
        /// Invalid data, or neither Move nor Copy allowed, gives None. When both are allowed, Ctrl
        /// selects Copy and otherwise Move. When exactly one is allowed, e.Effects keeps the value
        /// WPF set.
        /// </summary>
        private static void _UpdateEffects(DragEventArgs e)
        {
            if (!_CurrentDropTargetAdvisor.IsValidDataObject(e.Data))
            {
                e.Effects = DragDropEffects.None;
                return;
            }

            var allowsMove = e.AllowedEffects.HasFlag(DragDropEffects.Move);
            var allowsCopy = e.AllowedEffects.HasFlag(DragDropEffects.Copy);
            
            if (!allowsMove && !allowsCopy)
            {
                e.Effects = DragDropEffects.None;
            }
            else if (allowsMove && allowsCopy)
            {
                if (e.KeyStates.HasFlag(DragDropKeyStates.ControlKey))
                {
                    e.Effects = DragDropEffects.Copy;
                }
                else
                {
                    e.Effects = DragDropEffects.Move;
                }
            }
        }


        private static void _DragSource_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _CurrentDragSourceAdvisor = GetDragSourceAdvisor(sender as DependencyObject);

            // e.Source is the element actually clicked, which may be a child of the element that
            // carries the advisor.
            if (!_CurrentDragSourceAdvisor.IsDraggable(e.Source as UIElement))
            {
                //Ignore the click if clicked element is not draggable.
                return;
            }
            _draggedElement = e.Source as UIElement;
            // The start point is in the top container's coordinates for the threshold test; the
            // offset is in the dragged element's coordinates and records where it was grabbed.
            _dragStartPoint = e.GetPosition(_CurrentDragSourceAdvisor.GetTopContainer());
            _offsetPoint = e.GetPosition(_draggedElement);
            _isMouseDown = true;
        }

        private static void _DragSource_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Only handle when mouse button is down.
            if (_isMouseDown)
            {
                var position = e.GetPosition(_CurrentDragSourceAdvisor.GetTopContainer());
                // Once the drag gesture is recognised, _DragStarted clears _isMouseDown, so
                // further moves do not start a second drag.
                if (_IsDragGesture(position))
                {
                    _DragStarted(sender as UIElement);
                }
            }
        }
        
        private static void _DragSource_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            _isMouseDown = false;
            Mouse.Capture(null);
        }

        /// <summary>
        /// DoDragDrop blocks until the drop or cancel ends the operation, so FinishDrag receives
        /// the final effect and the cleanup below runs afterwards.
        /// </summary>
        private static void _DragStarted(UIElement uiElement)
        {
            _isMouseDown = false;
            Mouse.Capture(uiElement);

            var data = _CurrentDragSourceAdvisor.GetDataObject(_draggedElement);
            // Puts the grab offset in the data object so the target's drag enter can read it back.
            data.SetData(_DragOffsetFormat, _offsetPoint);

            var effects = _CurrentDragSourceAdvisor.SupportedEffects;

            try
            {
                var effect = DragDrop.DoDragDrop(_draggedElement, data, effects);
                _CurrentDragSourceAdvisor.FinishDrag(_draggedElement, effect);
            }
            catch (Exception)
            {
                throw;
            }

            _RemovePreviewAdorner();
            Mouse.Capture(null);
            _draggedElement = null;
        }
        #endregion Event handling
        
        private static Point _dragStartPoint;
        private static bool _isMouseDown;
        private static Point _offsetPoint;
        /// <summary>
        /// Either axis alone counts, and the comparison is strict: with a threshold of 4, a 5-pixel
        /// move starts a drag but a 4-pixel move does not.
        /// </summary>
        private static bool _IsDragGesture(Point point)
        {
            var horizontalDif = Math.Abs(point.X - _dragStartPoint.X);
            var verticalDif = Math.Abs(point.Y - _dragStartPoint.Y);
            var isHorizontalDragGesture = horizontalDif > SystemParameters.MinimumHorizontalDragDistance;
            var isVerticalDragGesture = verticalDif > SystemParameters.MinimumVerticalDragDistance;
            return isHorizontalDragGesture || isVerticalDragGesture;
        }

        private static UIElement _draggedElement;
                                     
        #region Preview Adorner

        private static DragSourceAdorner _adorner;
        /// <summary>
        /// At most one preview exists at a time. It is placed in the adorner layer of the advisor's
        /// top container and scaled by ZoomValue.
        /// </summary>
        private static void _CreateAndAddPreviewAdorner(UIElement adornedElement, IDataObject data)
        {
            //Already a preview running...?
            if (_adorner != null)
                return;

            var adornerLayer = AdornerLayer.GetAdornerLayer(_CurrentDropTargetAdvisor.GetTopContainer());

            _adorner = new DragSourceAdorner(adornedElement);
            _adorner.SetAdornerContent(_CurrentDropTargetAdvisor.GetAdornerContent(data));

            if (_CurrentDropTargetAdvisor.PixelSnapEnabled == true)
            {
                _MoveAdornerToNearestSnapPosition(_CurrentDropTargetAdvisor.PixelSnapDistance);
            }
            else
            {
                _MoveAdorner();
            }
            _adorner.LayoutTransform = new ScaleTransform(ZoomValue, ZoomValue);
            adornerLayer.Add(_adorner);
        }

        private static void _MoveAdorner()
        {
            // With the cursor at (100,80), an offset of (10,6) and zoom 1.5, the preview goes to
            // left 85, top 71.
            _adorner.Left = _adornerPosition.X - _offsetPoint.X * ZoomValue;
            _adorner.Top = _adornerPosition.Y - _offsetPoint.Y * ZoomValue;
        }

        /// <summary>
        /// Here the offset is not scaled by zoom. The remainder rounds toward zero, so x 37 with a
        /// distance of 10 gives 30, and x -3 gives 0. A distance of 0 yields NaN.
        /// </summary>
        private static void _MoveAdornerToNearestSnapPosition(int snapDistance)
        {
            var x = _adornerPosition.X - _offsetPoint.X;
            var y = _adornerPosition.Y - _offsetPoint.Y;
            var setX = x % snapDistance;
            var setY = y % snapDistance;

            _adorner.Left = x - setX;
            _adorner.Top = y - setY;
        }

        private static void _RemovePreviewAdorner()
        {
            if (_adorner != null)
            {
                // Uses the current target advisor's container, the same container whose layer the
                // preview was added to.
                var adornerLayer = AdornerLayer.GetAdornerLayer(_CurrentDropTargetAdvisor.GetTopContainer());
                adornerLayer.Remove(_adorner);
                _adorner = null;
            }
        }

        #endregion Preview Adorner                
    }
}
