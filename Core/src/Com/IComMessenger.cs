using System.Runtime.InteropServices;

namespace Core.Com {
  /// <summary>
  /// The host's message bus as COM sees it; Adapter turns it into IPublisher and back.
  /// </summary>
  [Guid("A64D7AA6-B76D-42FF-B21A-A98419D03071"), ComVisible(true)]
  public interface IComMessenger {
    void ComAddSubscriber(ISubscriber subscriber);
    void ComRemoveSubscriber(ISubscriber subscriber);
    void ComBroadcast(IMessage message);
  }
}
