/*
 * Base view model that subscribes itself to a publisher and exposes shared global assets.
 * Assigning Publisher unsubscribes from the old publisher before subscribing to the new one.
 * Derived classes add the topics they want to TopicDictionary, which GetSubscribedTopics reports.
 */
using System.Globalization;
using GalaSoft.MvvmLight;

namespace Core.Com {
  public abstract class ComAwareViewModel : ViewModelBase, IPublisherAndGlobalAssetsUser, IGlobalAssetUser, IPublisherUser, ISubscriber {
    protected readonly IHandleMessageTopics TopicDictionary;
    private IGlobalAssets _globalAssets;
    private IPublisher _publisher;

    protected ComAwareViewModel() {
      TopicDictionary = new TopicDictionary();
    }

    public abstract void ReceiveMessage(IMessage message);

    public ILanguage Language {
      get {
        // Language never returns null: if the assets or their language are missing, it falls back
        // to NullLanguage.Instance.
        if (GlobalAssets != null && GlobalAssets.Language != null) {
          return GlobalAssets.Language;
        }
        return NullLanguage.Instance;
      }
    }

    public IPublisher Publisher {
      get { return _publisher; }
      set {
        // Unsubscribing before the swap keeps the old publisher from delivering messages to this
        // instance after it is replaced.
        if (Publisher != null) {
          Publisher.RemoveSubscriber(this);
        }
        Set(() => Publisher, ref _publisher, value);
        if (Publisher != null) {
          Publisher.AddSubscriber(this);
        }
      }
    }

    public IGlobalAssets GlobalAssets {
      get { return _globalAssets; }
      set { Set(() => GlobalAssets, ref _globalAssets, value); }
    }

    public string[] GetSubscribedTopics() {
      return TopicDictionary.GetTopicsAsStrings();
    }

    public string GetUid() {
      // The invariant culture keeps the digits independent of the current culture.
      return GetHashCode().ToString(CultureInfo.InvariantCulture);
    }
  }
}
