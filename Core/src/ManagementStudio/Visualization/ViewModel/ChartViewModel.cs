/*
 * Wraps a chart model for display and serves its icon from the embedded bitmap whose size is
 * closest to the one requested. Moving the chart between categories also keeps the owning plugin's
 * list of available charts in sync. Removing a chart from the user's charts broadcasts a disable
 * request instead of changing any collections locally.
 */
using System;
using System.IO;
using System.Windows.Input;
using System.Windows.Media;
using Core.Com;
using Core.ManagementStudio.Visualization.Model;
using Core.ManagementStudio.Visualization.Model.MessageTopics;
using Core.Utils;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace Core.ManagementStudio.Visualization.ViewModel {
  public sealed class ChartViewModel : ViewModelBase,  IGetCategory, IGetPlugin {
    private readonly BitmapSourceProvider _iconProvider;

    private CategoryViewModel _category;
    private ChartModel _model;
    private PluginViewModel _plugin;
    private readonly IPublisher _publisher;
    private ICommand _removeFromUserChartsCommand;

    public ChartViewModel(IPublisher publisher) {
      // The provider builds bitmaps from _getBitmapStream, which reads Model, so Model must be set
      // before Icon is read.
      _iconProvider = new BitmapSourceProvider(_getBitmapStream);
      _publisher = publisher;
    }

    public ChartModel Model {
      get { return _model; }
      set {
        var changed = Set(() => Model, ref _model, value);
        // Flushing drops bitmaps built from the old model, and the Icon notification makes
        // bindings fetch a new one.
        if (changed) {
          _iconProvider.Flush();
          RaisePropertyChanged(() => Icon);
        }
      }
    }

    public ImageSource Icon {
      get { return _iconProvider.GetBitmapSource(16); }
    }

    public CategoryViewModel Category {
      get { return _category; }
      set {
        // Reassigning the same category returns early, so the chart is not removed from and
        // re-added to the same Children.
        if (value == _category) { return; }
        if (_category != null) {
          _category.Children.Remove(this);
        }
        _category = value;
        // Plugin must already be set, because both branches use _plugin.AvailableCharts.
        if (_category != null) {
          _category.Children.Add(this);
          _plugin.AvailableCharts.Remove(this);
        } else {
          // The Contains check stops the chart from being listed twice when it leaves a category.
          if (!_plugin.AvailableCharts.Contains(this)) {
            _plugin.AvailableCharts.Add(this);
          }
        }
        RaisePropertyChanged(() => Category);
      }
    }

    private void _checkNearest(byte[] iconData, int requestedSize, int size, ref int bestDiff, ref byte[] bestIconData) {
      // Missing or empty sizes are skipped.
      if (iconData == null || iconData.Length == 0) { return; }
      var diff = Math.Abs(requestedSize - size);
      // Because the check is strict, the first size wins a tie: for a request of 24, sizes 16 and
      // 32 both differ by 8, and 16 is kept.
      if (diff >= bestDiff) { return; }
      bestIconData = iconData;
      bestDiff = diff;
    }

    private Stream _getBitmapStream(int requestedSize) {
      byte[] bestIconData = null;
      var bestDiff = int.MaxValue;
      _checkNearest(Model.IconData16X16, requestedSize, 16, ref bestDiff, ref bestIconData);
      _checkNearest(Model.IconData32X32, requestedSize, 32, ref bestDiff, ref bestIconData);
      _checkNearest(Model.IconData48X48, requestedSize, 48, ref bestDiff, ref bestIconData);
      // Returns null when the model has none of the three sizes.
      return bestIconData == null
             ? null
             : new MemoryStream(bestIconData);
    }

    public PluginViewModel Plugin {
      get { return _plugin; }
      set { Set(() => Plugin, ref _plugin, value); }
    }

    public ICommand RemoveFromUserChartsCommand {
      get {
        return _removeFromUserChartsCommand ??
               (_removeFromUserChartsCommand = new RelayCommand(() => {
                 _publisher.Broadcast(new JsonMessage(Events.DisableChart, new DisableChartMessage {ChartId = Model.Id}));
               }, () => Category != null));
      }
    }

  }
}
