namespace Core.ManagementStudio.Visualization.ViewModel {
  public interface IGetCategory {
    CategoryViewModel Category { get; }
  }
}
