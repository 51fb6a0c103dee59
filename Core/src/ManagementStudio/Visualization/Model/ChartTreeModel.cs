using System.Collections.Generic;

namespace Core.ManagementStudio.Visualization.Model {
  /// <summary>
  /// The plugin list: every chart of every plugin, and the user's category tree holding chart ids.
  /// </summary>
  public class ChartTreeModel {
    public List<ChartModel> Charts { get; set; }
    public CategoryModel RootCategory { get; set; }
  }
}
