using System.Collections.ObjectModel;
using System.Windows.Input;
using Core.ManagementStudio.Visualization.Model;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace Core.ManagementStudio.Visualization.ViewModel {
  /// <summary>
  /// A node of the user's chart tree; Children holds its sub categories and its charts.
  /// </summary>
  public sealed class CategoryViewModel : ViewModelBase {
    private ICommand _addChartCommand;

    public CategoryViewModel(CategoryViewModel parent, CategoryModel model) {
      Parent = parent;
      Model = model;
      Children = new ObservableCollection<object>();
    }

    public CategoryViewModel Parent { get; private set; }
    public CategoryModel Model { get; private set; }
    public ObservableCollection<object> Children { get; private set; }

    /// <summary>
    /// Moves the given chart into this category; the chart's Category setter takes it out of its
    /// old category or its plugin's available list.
    /// </summary>
    public ICommand AddChartCommand {
      get {
        return _addChartCommand ??
               (_addChartCommand = new RelayCommand<object>(chart => { ((ChartViewModel)chart).Category = this; },
                                                            chart => chart is ChartViewModel));
      }
    }
  }
}
