using System.Windows;
using Core.Com;
using Core.ManagementStudio.Visualization.ViewModel;
using Core.Service;
using GalaSoft.MvvmLight.Messaging;

namespace Core.ManagementStudio.Visualization.View {
  /// <summary>
  /// The plugin list: available charts by plugin on the left, the user's chart tree on the right.
  /// This is the control a COM host names to DotNetControlWrapper.ComGetWrappedControl.
  /// </summary>
  public partial class PluginListView {
    public PluginListView() {
      InitializeComponent();
      // The view model forwards the host's failure topics with itself as the token.
      Messenger.Default.Register<IJsonMessage>(this, DataContext,
                                               message => ServiceLocator.UIService.ShowErrorMessage(message.Topic, message.Json));
    }

    private PluginListViewModel ViewModel {
      get { return (PluginListViewModel)DataContext; }
    }

    private void OnAddPluginsClick(object sender, RoutedEventArgs e) {
      string[] paths;
      if (ServiceLocator.UIService.OpenDialog("Add plugins", null, null, out paths, null, true, new[] {new Filter("All files", "*.*")}) &&
          ViewModel.AddPluginCommand.CanExecute(paths)) {
        ViewModel.AddPluginCommand.Execute(paths);
      }
    }

    // TreeView.SelectedItem cannot be bound, so the selections are handed on here.
    private void OnAvailableChartsSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
      ViewModel.SelectedAvailableCharts = e.NewValue;
    }

    private void OnUserChartsSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
      ViewModel.SelectedUserCharts = e.NewValue;
    }
  }
}
