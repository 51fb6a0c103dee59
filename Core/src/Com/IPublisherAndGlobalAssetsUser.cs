namespace Core.Com {
  public interface IPublisherAndGlobalAssetsUser : IPublisherUser, IGlobalAssetUser {
  }
}
