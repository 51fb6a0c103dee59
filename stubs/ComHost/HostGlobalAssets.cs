// Stand-in for the COM host's global assets (there is no COM here): the context handed to a
// component, holding the language it was made with (null for none).
using Core.Com;

namespace ComHost {
  public class HostGlobalAssets : IComGlobalAssets {
    private readonly ILanguage _language;

    public HostGlobalAssets(ILanguage language) {
      _language = language;
    }

    public ILanguage ComGetLanguage() {
      return _language;
    }
  }
}
