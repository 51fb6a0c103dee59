using System.Windows;

namespace GaugeBuilder.Model.Components
{
    /// <summary>
    /// A part drawn away from its bounds' corner: GetOffset is its current offset, GetInitialOffset
    /// the one applied when it is dropped as a new part.
    /// </summary>
    public interface IHaveOffset
    {
        Vector GetOffset();

        Vector GetInitialOffset();
    }
}
