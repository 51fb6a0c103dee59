namespace Core.Com {
  /// <summary>
  /// The message bus: Broadcast hands a message to the subscribers of its topic.
  /// </summary>
  public interface IPublisher {
    void AddSubscriber(ISubscriber subscriber);
    void RemoveSubscriber(ISubscriber subscriber);
    void Broadcast(IMessage message);
  }
}
