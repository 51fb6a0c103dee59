namespace Core.ManagementStudio.Visualization.Model {
  public class TranslatedText {
    public string Text { get; set; }
  }
}
