// Stand-in for the COM host's messenger (there is no COM here): it keeps the subscribers and
// delivers each broadcast to those whose subscribed topics include the message's topic.
using System.Collections.Generic;
using System.Linq;
using Core.Com;

namespace ComHost {
  public class HostMessenger : IComMessenger {
    private readonly List<ISubscriber> _subscribers = new List<ISubscriber>();

    public void ComAddSubscriber(ISubscriber subscriber) {
      if (!_subscribers.Contains(subscriber)) { _subscribers.Add(subscriber); }
    }

    public void ComRemoveSubscriber(ISubscriber subscriber) {
      _subscribers.Remove(subscriber);
    }

    /// <summary>
    /// Delivers to a copy of the subscriber list, so a subscriber may subscribe, unsubscribe or
    /// broadcast while it receives.
    /// </summary>
    public void ComBroadcast(IMessage message) {
      foreach (var subscriber in _subscribers.ToArray()) {
        if (subscriber.GetSubscribedTopics().Contains(message.Topic)) {
          subscriber.ReceiveMessage(message);
        }
      }
    }
  }
}
