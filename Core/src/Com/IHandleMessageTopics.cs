using System;

namespace Core.Com {
  /// <summary>
  /// The topics a subscriber listens to.
  /// </summary>
  public interface IHandleMessageTopics {
    /// <summary>
    /// Adds the topics the type declares: the values of its public constant strings.
    /// </summary>
    void AddTopicsFromType(Type t);
    string[] GetTopicsAsStrings();
  }
}
