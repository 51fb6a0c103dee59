using System.Runtime.InteropServices;

namespace Core.Com {
  /// <summary>
  /// The host's language.
  /// </summary>
  [Guid("E86DBC90-6CA4-480B-B479-5692A471AC3B"), ComVisible(true)]
  public interface ILanguage {
  }
}
