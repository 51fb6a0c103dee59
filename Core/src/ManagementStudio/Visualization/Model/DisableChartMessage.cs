namespace Core.ManagementStudio.Visualization.Model {
  /// <summary>
  /// Payload of the DisableChart topic: the chart to take out of the user's charts.
  /// </summary>
  public class DisableChartMessage {
    public string ChartId { get; set; }
  }
}
