namespace Core.Com {
  /// <summary>
  /// The language used when the host gives none.
  /// </summary>
  public sealed class NullLanguage : ILanguage {
    private static readonly ILanguage _instance = new NullLanguage();

    private NullLanguage() {
    }

    public static ILanguage Instance {
      get { return _instance; }
    }
  }
}
