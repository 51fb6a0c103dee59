using System.Runtime.InteropServices;

namespace Core.Com {
  /// <summary>
  /// A message whose payload is JSON text.
  /// </summary>
  [Guid("57F49EB1-7BBF-4226-A9F9-8C9100AF529D"), ComVisible(true)]
  public interface IJsonMessage : IMessage {
    string Json { get; }
  }
}
