namespace Core.Com {
  /// <summary>
  /// A message with a topic and no payload.
  /// </summary>
  public class Message : IMessage {
    public Message(string topic) {
      Topic = topic;
    }

    public string Topic { get; private set; }
  }
}
