using System.Runtime.InteropServices;

namespace Core.Com {
  /// <summary>
  /// Receives the messages whose topic is one of its subscribed topics.
  /// </summary>
  [Guid("34E0A3C1-4C1D-413F-9AD7-4DFA0982F419"), ComVisible(true)]
  public interface ISubscriber {
    void ReceiveMessage(IMessage message);
    string[] GetSubscribedTopics();
    string GetUid();
  }
}
