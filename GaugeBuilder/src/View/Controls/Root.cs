using System.Windows.Controls;

namespace GaugeBuilder.View.Controls
{
    /// <summary>
    /// The panel around the toolbox, canvas and layers: drag sources and drop targets find it as
    /// their top container, measure drag positions against it and show the drag preview in its
    /// adorner layer.
    /// </summary>
    public class Root : Grid
    {
    }
}
