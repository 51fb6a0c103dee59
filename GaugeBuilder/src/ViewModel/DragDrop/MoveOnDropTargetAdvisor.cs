/*
 * Drop target for moving components. Its adorner is a visual copy of the dragged element. Drops go
 * first to MoveElementToPointDropStrategy, with UnknownDropStrategy as the fallback for pairs the
 * first one rejects.
 */
namespace GaugeBuilder.ViewModel.DragDrop
{
    using System.Collections.Generic;
    using System.Windows;
    using Core.DragDrop;

    public class MoveOnDropTargetAdvisor : DropTargetAdvisorBase, IDropTargetAdvisor
    {
        /// <summary>
        /// This defaults to 20 pixels.
        /// </summary>
        private int _pixelSnapDistance = 20;

        public MoveOnDropTargetAdvisor()
        {
            // Set the default
            PixelSnapEnabled = false;
        }

        public override FrameworkElement GetAdornerContent(IDataObject obj)
        {
            var internalData = _ExtractElement(obj);
            return DrawVisualCopy(internalData);
        }

        public bool PixelSnapEnabled { get; set; }

        /// <summary>
        /// The distance in number of pixels that triggers the pixel snap on a drag
        /// </summary>
        public int PixelSnapDistance
        {
            get { return _pixelSnapDistance; }
            set { _pixelSnapDistance = value; }
        }

        protected override IList<IDropStrategy> _GetRelevantStrategies()
        {
            // A new list and new strategy instances are built on each call, so items set on a
            // strategy by one drop are not shared with the next.
            return new List<IDropStrategy>()
            {
                new MoveElementToPointDropStrategy()
                , new UnknownDropStrategy()
            };
        }
    }
}
