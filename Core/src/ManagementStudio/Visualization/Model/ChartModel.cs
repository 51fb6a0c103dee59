using System;

namespace Core.ManagementStudio.Visualization.Model {
  /// <summary>
  /// One chart a plugin (its container) provides, as the host sends it in the plugin list.
  /// </summary>
  public class ChartModel {
    public string Id { get; set; }
    public string ContainerName { get; set; }
    public string TemplateId { get; set; }
    public string Label { get; set; }
    public string Description { get; set; }
    public DateTime LastModified { get; set; }
    public byte[] IconData16X16 { get; set; }
    public byte[] IconData32X32 { get; set; }
    public byte[] IconData48X48 { get; set; }
  }
}
