using System.Collections.Generic;

namespace Core.ManagementStudio.Visualization.Model {
  /// <summary>
  /// A category of the user's charts: its sub categories and the ids of its charts. The root has no
  /// name.
  /// </summary>
  public class CategoryModel {
    public CategoryModel() {
      Charts = new List<string>();
      SubCategories = new List<CategoryModel>();
    }

    public TranslatedText Name { get; set; }
    public List<string> Charts { get; set; }
    public List<CategoryModel> SubCategories { get; set; }
  }
}
