namespace Core.Com.MessageTopics.ComponentTopics {
  /// <summary>
  /// Topics of a component's life cycle.
  /// </summary>
  public static class Bootstrap {
    /// <summary>
    /// The host has set the component up (context and messenger).
    /// </summary>
    public const string ComponentComplete = "ComponentComplete";
  }
}
