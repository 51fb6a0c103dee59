using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Core.Adorner
{
    /// <summary>
    /// The drag preview: shows its content at Left/Top in the adorner layer of the element it
    /// adorns.
    /// </summary>
    public class DragSourceAdorner : System.Windows.Documents.Adorner
    {
        private FrameworkElement _content;
        private double _left;
        private double _top;

        public DragSourceAdorner(UIElement adornedElement) : base(adornedElement)
        {
            IsHitTestVisible = false;
        }

        public void SetAdornerContent(FrameworkElement content)
        {
            if (_content != null)
                RemoveVisualChild(_content);
            _content = content;
            if (_content != null)
                AddVisualChild(_content);
            InvalidateMeasure();
        }

        public double Left
        {
            get { return _left; }
            set
            {
                _left = value;
                _UpdatePosition();
            }
        }

        public double Top
        {
            get { return _top; }
            set
            {
                _top = value;
                _UpdatePosition();
            }
        }

        private void _UpdatePosition()
        {
            var layer = Parent as AdornerLayer;
            if (layer != null)
                layer.Update(AdornedElement);
        }

        protected override int VisualChildrenCount
        {
            get { return _content == null ? 0 : 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _content;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            if (_content == null)
                return new Size();
            _content.Measure(constraint);
            return _content.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (_content != null)
                _content.Arrange(new Rect(finalSize));
            return finalSize;
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(_left, _top));
            return result;
        }
    }
}
