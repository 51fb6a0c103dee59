namespace Core.ManagementStudio.Visualization.Model.MessageTopics {
  /// <summary>
  /// Topics of the plugin list: the host's answers and failures, and the requests the list sends.
  /// </summary>
  public static class Events {
    public const string PluginListProvided = "PluginListProvided";
    public const string PluginDeletionConfirmed = "PluginDeletionConfirmed";
    public const string UpdateChartConfirmed = "UpdateChartConfirmed";
    public const string InvalidPluginRejected = "InvalidPluginRejected";
    public const string UpdateChartFailed = "UpdateChartFailed";
    public const string DeleteCategoryFailed = "DeleteCategoryFailed";
    public const string RenameCategoryFailed = "RenameCategoryFailed";
    public const string RequestingPluginList = "RequestingPluginList";
    public const string AddPlugins = "AddPlugins";
    public const string DisableChart = "DisableChart";
  }
}
