namespace Core.Com {
  public interface IPublisherUser {
    IPublisher Publisher { get; set; }
  }
}
