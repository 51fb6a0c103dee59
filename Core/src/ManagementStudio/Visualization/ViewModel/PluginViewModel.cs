using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;

namespace Core.ManagementStudio.Visualization.ViewModel {
  /// <summary>
  /// One plugin (chart container): all its charts, and those not yet in the user's tree.
  /// </summary>
  public sealed class PluginViewModel : ViewModelBase {
    public PluginViewModel(string name) {
      Name = name;
      AllCharts = new ObservableCollection<ChartViewModel>();
      AvailableCharts = new ObservableCollection<ChartViewModel>();
    }

    public string Name { get; private set; }
    public ObservableCollection<ChartViewModel> AllCharts { get; private set; }
    public ObservableCollection<ChartViewModel> AvailableCharts { get; private set; }
  }
}
