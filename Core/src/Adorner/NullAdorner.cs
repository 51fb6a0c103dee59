using System.Windows;

namespace Core.Adorner
{
    /// <summary>
    /// An adorner that draws nothing.
    /// </summary>
    public class NullAdorner : System.Windows.Documents.Adorner
    {
        public NullAdorner(UIElement adornedElement) : base(adornedElement)
        {
            IsHitTestVisible = false;
        }
    }
}
