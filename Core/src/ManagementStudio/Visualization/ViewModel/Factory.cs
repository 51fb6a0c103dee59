using Core.Com;
using Core.ManagementStudio.Visualization.Model;

namespace Core.ManagementStudio.Visualization.ViewModel {
  /// <summary>
  /// Builds the plugin list's view models from the models the host sends.
  /// </summary>
  public static class Factory {
    public static CategoryViewModel BuildRootCategoryViewModel(CategoryModel model, IPublisher publisher) {
      return new CategoryViewModel(null, model);
    }

    public static CategoryViewModel BuildCategoryViewModel(CategoryViewModel parent, CategoryModel model, IPublisher publisher) {
      return new CategoryViewModel(parent, model);
    }

    /// <summary>
    /// The plugin takes its name from the chart's container.
    /// </summary>
    public static PluginViewModel BuildPluginViewModel(ChartModel model, IPublisher publisher) {
      return new PluginViewModel(model.ContainerName);
    }

    public static ChartViewModel BuildChartViewModel(ChartModel model, IPublisher publisher) {
      return new ChartViewModel(publisher) { Model = model };
    }
  }
}
