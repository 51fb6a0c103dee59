namespace Core.Com {
  /// <summary>
  /// Turns the host's COM-side context and messenger into their .NET contracts and back. Adapting
  /// an adapter gives back the object it wraps.
  /// </summary>
  public static class Adapter {
    public static IGlobalAssets Adapt(IComGlobalAssets assets) {
      if (assets == null) { return null; }
      var adapter = assets as ComGlobalAssetsAdapter;
      return adapter != null ? adapter.Assets : new GlobalAssetsAdapter(assets);
    }

    public static IComGlobalAssets Adapt(IGlobalAssets assets) {
      if (assets == null) { return null; }
      var adapter = assets as GlobalAssetsAdapter;
      return adapter != null ? adapter.Assets : new ComGlobalAssetsAdapter(assets);
    }

    public static IPublisher Adapt(IComMessenger messenger) {
      if (messenger == null) { return null; }
      var adapter = messenger as ComMessengerAdapter;
      return adapter != null ? adapter.Publisher : new PublisherAdapter(messenger);
    }

    public static IComMessenger Adapt(IPublisher publisher) {
      if (publisher == null) { return null; }
      var adapter = publisher as PublisherAdapter;
      return adapter != null ? adapter.Messenger : new ComMessengerAdapter(publisher);
    }

    private sealed class GlobalAssetsAdapter : IGlobalAssets {
      public readonly IComGlobalAssets Assets;

      public GlobalAssetsAdapter(IComGlobalAssets assets) {
        Assets = assets;
      }

      public ILanguage Language {
        get { return Assets.ComGetLanguage(); }
      }
    }

    private sealed class ComGlobalAssetsAdapter : IComGlobalAssets {
      public readonly IGlobalAssets Assets;

      public ComGlobalAssetsAdapter(IGlobalAssets assets) {
        Assets = assets;
      }

      public ILanguage ComGetLanguage() {
        return Assets.Language;
      }
    }

    private sealed class PublisherAdapter : IPublisher {
      public readonly IComMessenger Messenger;

      public PublisherAdapter(IComMessenger messenger) {
        Messenger = messenger;
      }

      public void AddSubscriber(ISubscriber subscriber) {
        Messenger.ComAddSubscriber(subscriber);
      }

      public void RemoveSubscriber(ISubscriber subscriber) {
        Messenger.ComRemoveSubscriber(subscriber);
      }

      public void Broadcast(IMessage message) {
        Messenger.ComBroadcast(message);
      }
    }

    private sealed class ComMessengerAdapter : IComMessenger {
      public readonly IPublisher Publisher;

      public ComMessengerAdapter(IPublisher publisher) {
        Publisher = publisher;
      }

      public void ComAddSubscriber(ISubscriber subscriber) {
        Publisher.AddSubscriber(subscriber);
      }

      public void ComRemoveSubscriber(ISubscriber subscriber) {
        Publisher.RemoveSubscriber(subscriber);
      }

      public void ComBroadcast(IMessage message) {
        Publisher.Broadcast(message);
      }
    }
  }
}
