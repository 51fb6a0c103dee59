using System.Runtime.InteropServices;

namespace Core.Com {
  /// <summary>
  /// A message on the bus; subscribers are chosen by its topic.
  /// </summary>
  [Guid("B96A10EB-F243-4E2B-AE97-9ADFD151E650"), ComVisible(true)]
  public interface IMessage {
    string Topic { get; }
  }
}
