namespace Core.Com {
  /// <summary>
  /// The context the host gives a component. Language may be null.
  /// </summary>
  public interface IGlobalAssets {
    ILanguage Language { get; }
  }
}
