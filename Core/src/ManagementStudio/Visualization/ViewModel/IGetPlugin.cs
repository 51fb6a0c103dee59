namespace Core.ManagementStudio.Visualization.ViewModel {
  public interface IGetPlugin {
    PluginViewModel Plugin { get; }
  }
}
