using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Core.Com;
using Core.Com.MessageTopics.ComponentTopics;
using Core.ManagementStudio.Visualization.Model;
using Core.ManagementStudio.Visualization.Model.MessageTopics;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;

namespace Core.ManagementStudio.Visualization.ViewModel {
  public sealed class PluginListViewModel : ComAwareViewModel {
    private ObservableCollection<object> _availableCharts;
    private ObservableCollection<PluginViewModel> _plugins;
    private CategoryViewModel _rootCategory;
    private object _selectedAvailableCharts;
    private object _selectedUserCharts;
    private readonly Dictionary<string, ChartViewModel> _chartDictionary = new Dictionary<string, ChartViewModel>();
    /// <summary>
    /// Registers the Bootstrap and Events topics so ReceiveMessage gets plugin, chart and category
    /// events.
    /// </summary>
    public PluginListViewModel() {
      TopicDictionary.AddTopicsFromType(typeof(Bootstrap));
      TopicDictionary.AddTopicsFromType(typeof(Events));

      // Paths are sent as one JSON array; the command is disabled for null or empty selections.
      AddPluginCommand = new RelayCommand<string[]>(delegate(string[] paths) {
        Publisher.Broadcast(new JsonMessage(Events.AddPlugins, JsonConvert.SerializeObject(paths)));
      },
      delegate(string[] paths) { return paths != null && paths.Length > 0; });

      RemoveFromUserChartsCommand = new RelayCommand(delegate {
        ((ChartViewModel) _selectedUserCharts).RemoveFromUserChartsCommand.Execute(null);
      },
      delegate { return _selectedUserCharts is ChartViewModel; });
      AddChartToRootCategoryCommand = new RelayCommand(delegate { RootCategory.AddChartCommand.Execute(_selectedAvailableCharts); _updateAvailableCharts(); },
                                                       delegate { return _selectedAvailableCharts is ChartViewModel; });

      // At design time only sample data is built; Plugins, RootCategory and AvailableCharts are
      // then set by the rebuild instead of the empty defaults below.
      if (IsInDesignModeStatic) {
        var treeModel = new ChartTreeModel {
          Charts =
            new List<ChartModel> {
              new ChartModel {
                ContainerName = "TwoVisualizations",
                LastModified = new DateTime(2015, 1, 4, 12, 0, 0),
                Description = "First description",
                Id = "Id#1",
                Label = "TestLabel1",
                TemplateId = "TemplateId1"
              },
              new ChartModel {
                ContainerName = "TwoVisualizations",
                LastModified = new DateTime(2015, 1, 4, 12, 0, 0),
                Description = "Second description",
                Id = "Id#2",
                Label = "TestLabel2",
                TemplateId = "TemplateId2"
              },
              new ChartModel {
                ContainerName = "OneVisualization",
                LastModified = new DateTime(2014, 12, 31, 23, 59, 59),
                Description = "Third description",
                Id = "Id#3",
                Label = "TestLabel3",
                TemplateId = "TemplateId3"
              }
            },
          RootCategory = new CategoryModel {
            Charts = new List<string> {"Id#2"},
            SubCategories =
              new List<CategoryModel> {
                new CategoryModel {
                  Name = new TranslatedText {Text = "TestCategory"},
                  Charts = new List<string> {"Id#1", "Id#3"}
                }
              }
          }
        };
        // Returning here keeps the empty collections below from replacing the sample tree.
        _rebuildViewModels(treeModel);
        return;
      }
      Plugins = new ObservableCollection<PluginViewModel>();
      // Publisher is normally still null here, so the root category is built before any publisher
      // is assigned.
      RootCategory = Factory.BuildRootCategoryViewModel(new CategoryModel(), Publisher);
      AvailableCharts = new ObservableCollection<object>();
    }

    public ICommand AddPluginCommand { get; private set; }
    public RelayCommand RemoveFromUserChartsCommand { get; private set; }
    public RelayCommand AddChartToRootCategoryCommand { get; private set; }

    public CategoryViewModel RootCategory {
      get { return _rootCategory; }
      set {
        // UserCharts reads the root's Children, so it must be raised together with RootCategory.
        if (_rootCategory == value) { return; }
        _rootCategory = value;
        RaisePropertyChanged(() => RootCategory);
        RaisePropertyChanged(() => UserCharts);
      }
    }

    public ObservableCollection<object> UserCharts {
      // handled internally via an Observable collection
      get { return _rootCategory.Children; }
    }

    public ObservableCollection<object> AvailableCharts {
      get { return _availableCharts; }
      set { Set(() => AvailableCharts, ref _availableCharts, value); }
    }

    public ObservableCollection<PluginViewModel> Plugins {
      get { return _plugins; }
      set { Set(() => Plugins, ref _plugins, value); }
    }

    public object SelectedAvailableCharts {
      get { return _selectedAvailableCharts; }
      set {
        var changed = Set(() => SelectedAvailableCharts, ref _selectedAvailableCharts, value);
        // Re-evaluates the add command, which is enabled only when a single chart, not a plugin,
        // is selected.
        if (changed) { AddChartToRootCategoryCommand.RaiseCanExecuteChanged(); }
      }
    }

    public object SelectedUserCharts {
      get { return _selectedUserCharts; }
      set {
        var changed = Set(() => SelectedUserCharts, ref _selectedUserCharts, value);
        if (changed) { RemoveFromUserChartsCommand.RaiseCanExecuteChanged(); }
      }
    }

    // Whenever the list of "charts the user can choose from" is changed, this method is called to
    // rebuild the list displayed. This will be a list of "plugins which have no charts the user
    // has chosen (yet) to display" = "plugins with 0 associated charts" and "charts in plugins
    // that still have unused charts". To make the distinction clear, a description will be added
    // before plugins.
    private void _updateAvailableCharts() {
      // Count how many times charts have the same description.
      // Plugins don't have a method to get the title of a chart, so we can only check
      // the description. To find out if we display a collection with more than one entry (and add
      // a (nicely indented) plugin root node, but not if there's 1 entry left), we count
      // how many items there are with the same description.
      var descriptionCount = Plugins.Where(plugin => plugin.AvailableCharts.Count == 1)
                                    .GroupBy(plugin => plugin.AvailableCharts[0].Model.Description)
                                    .ToDictionary(group => group.Key, gb => gb.Count());
      // Then, select available charts for plugins with charts and "flatten" out pluginviewmodels
      // with only one child (and one where only one "description" is displayed).
      // Keep in mind that the list is flat-ish (exactly one level).
      AvailableCharts = new ObservableCollection<object>(
                      Plugins.Where(plugin => plugin.AvailableCharts.Count > 0)
                             .Select(plugin => plugin.AvailableCharts.Count <= 1 && descriptionCount[plugin.AvailableCharts[0].Model.Description] <= 1
                                     ? (object)plugin.AvailableCharts[0]
                                     : (object)plugin)
                             .OrderBy(o => o is PluginViewModel
                                       ? ((PluginViewModel)o).Name
                                       : ((ChartViewModel)o).Model.Description));
      // The setter already raised this when the collection changed; this repeats it for listeners
      // that need it after every rebuild.
      RaisePropertyChanged(() => AvailableCharts);
    }

    /// <summary>
    /// Builds the category tree depth first: sub categories come before the category's own charts
    /// in Children. Ids missing from the dictionary are skipped. A placed chart leaves its plugin's
    /// available list, so it is not offered twice.
    /// </summary>
    private CategoryViewModel _loadCategory(CategoryViewModel parent, CategoryModel source) {
      var result = parent == null
                   ? Factory.BuildRootCategoryViewModel(source, Publisher)
                   : Factory.BuildCategoryViewModel(parent, source, Publisher);

      foreach (var subCat in source.SubCategories) {
        result.Children.Add(_loadCategory(result, subCat));
      }
      ChartViewModel chart;
      foreach (var chartId in source.Charts) {
        if (!_chartDictionary.TryGetValue(chartId, out chart)) { continue; }
        chart.Category = result;
      }
      return result;
    }

    /// <summary>
    /// Order matters: chart view models must exist in the dictionary before categories look them
    /// up, and categories must take charts out of the available lists before those lists are read.
    /// Example: with the design data, Id#2 goes to the root, Id#1 and Id#3 to TestCategory, and no
    /// charts remain available.
    /// </summary>
    private void _rebuildViewModels(ChartTreeModel treeModel) {
      var viewModels = new List<PluginViewModel>();
      // Cleared because ids are added with Dictionary.Add, which throws on a duplicate id.
      _chartDictionary.Clear();

      // Delete all plugins, then create new ones that have the associated charts attached.
      // Ordering is determined by the order in which they are given, no need to sort.
      foreach (var chartModels in treeModel.Charts.GroupBy(model => model.ContainerName)) {
        // If for a container name there is more than one chart, only the first is taken.
        // This is because the plugin should tell us what all the charts it provides are. Which
        // means that it's redundant data, which should normally result in the same data for each
        // chart (= model).
        var pvm = Factory.BuildPluginViewModel(chartModels.First(), Publisher);
        // Plugins are grouped by ContainerName; charts sharing a container name share one plugin
        // view model.
        viewModels.Add(pvm);
        _createChartViewModelsForPlugin(pvm, chartModels);
      }
      // set this, then select all charts marked as user charts, then update available / root category chart
      Plugins = new ObservableCollection<PluginViewModel>(viewModels);
      RootCategory = _loadCategory(null, treeModel.RootCategory);
      _updateAvailableCharts();
    }

    private void _createChartViewModelsForPlugin(PluginViewModel plugin, IEnumerable<ChartModel> models) {
      foreach (var model in models) {
        var cvm = Factory.BuildChartViewModel(model, Publisher);
        cvm.Plugin = plugin;
        // Duplicate chart ids in one tree throw here.
        _chartDictionary.Add(cvm.Model.Id, cvm);
        plugin.AllCharts.Add(cvm);
        plugin.AvailableCharts.Add(cvm);
      }
    }

    /// <summary>
    /// Unknown topics are ignored. Failure topics are forwarded through the MVVM Light Messenger
    /// with this instance as the token, so only recipients registered for that token receive them.
    /// </summary>
    public override void ReceiveMessage(IMessage message) {
      var topic = message.Topic;
      var jsonMessage = message as IJsonMessage;
      switch (topic) {
        // Once the component is up, the plugin list is requested; the answer comes back as
        // PluginListProvided and triggers a full rebuild.
        case Bootstrap.ComponentComplete:
          Publisher.Broadcast(new Message(Events.RequestingPluginList));
          break;
        case Events.InvalidPluginRejected:
        case Events.UpdateChartFailed:
        case Events.DeleteCategoryFailed:
        case Events.RenameCategoryFailed:
          if (jsonMessage != null) {
            Messenger.Default.Send(jsonMessage, this);
          }
          break;
        case Events.PluginListProvided:
          if (jsonMessage != null) {
            _rebuildViewModels(JsonConvert.DeserializeObject<ChartTreeModel>(jsonMessage.Json));
          }
          break;
        case Events.PluginDeletionConfirmed:
          if (jsonMessage != null) {
            OnPluginDeletionConfirmed(jsonMessage.Json);
          }
          break;
        case Events.UpdateChartConfirmed:
          if (jsonMessage != null) {
            OnUpdateChartConfirmed(jsonMessage.Json);
          }
          break;
      }
    }

    internal class UpdateChartConfirmedInfo {
      public string Id { get; set; }
      public string Category { get; set; }
      public bool IsEnabled { get; set; }
    }

    private void OnUpdateChartConfirmed(string json) {
    }

    /// <summary>
    /// Plugin names are matched case-insensitively; names with no matching plugin are skipped. The
    /// plugin and its first available chart are both removed from AvailableCharts because a plugin
    /// with one chart is shown as that chart.
    /// </summary>
    private void OnPluginDeletionConfirmed(string json) {
      var containerNames = JsonConvert.DeserializeObject<string[]>(json);
      foreach (var container in containerNames.Select(_findPluginWithName)
                                              .Where(container => container != null)) {
        // Assuming this only removes the right thing(s)..
        Plugins.Remove(container);
        AvailableCharts.Remove(container);
        AvailableCharts.Remove(container.AvailableCharts.FirstOrDefault());
      }
    }

    /// <summary>
    /// Treats null and empty as equal; otherwise compares ignoring case with the invariant culture.
    /// </summary>
    internal bool _sameText(string str1, string str2) {
      if (string.IsNullOrEmpty(str1)) { return string.IsNullOrEmpty(str2); }
      return !string.IsNullOrEmpty(str2) && string.Equals(str1, str2, StringComparison.InvariantCultureIgnoreCase);
    }

    internal PluginViewModel _findPluginWithName(string containerName) {
      return Plugins.FirstOrDefault(plugin => _sameText(plugin.Name, containerName));
    }
  }
}
