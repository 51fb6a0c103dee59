using System.Runtime.InteropServices;

namespace Core.Com
{
    /// <summary>
    /// What COM sees of DotNetControlWrapper.
    /// </summary>
    [Guid("4E72AF3A-D2FC-447B-AA37-5DD0C7DA03D8"), ComVisible(true)]
    public interface IDotNetControlWrapper
    {
        void ComSetContext(IComGlobalAssets context);
        IComGlobalAssets ComGetContext();
        void ComSetMessenger(IComMessenger messenger);
        IComMessenger ComGetMessenger();
        string[] ComGetSubscribedTopics();
        void ComReceiveMessage(IMessage message);
        string ComGetUid();
        WrappedDotNetControl ComGetWrappedControl(string fullWpfControlNameSpace);
    }
}
