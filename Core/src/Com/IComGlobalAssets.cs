using System.Runtime.InteropServices;

namespace Core.Com {
  /// <summary>
  /// The host's context as COM sees it; Adapter turns it into IGlobalAssets and back.
  /// </summary>
  [Guid("CB12A9C1-E3E2-43D0-A4FD-E0EADAC23CFA"), ComVisible(true)]
  public interface IComGlobalAssets {
    ILanguage ComGetLanguage();
  }
}
