using System.Windows;

namespace Core.Com
{
    /// <summary>
    /// A WPF control whose DataContext is a ComAwareViewModel; every member forwards to that view
    /// model, read anew on each call.
    /// </summary>
    public class WrappedDotNetControl
    {
        private readonly FrameworkElement _control;

        public WrappedDotNetControl(FrameworkElement control)
        {
            _control = control;
        }

        private ComAwareViewModel ViewModel
        {
            get { return (ComAwareViewModel)_control.DataContext; }
        }

        public IGlobalAssets GlobalAssets
        {
            get { return ViewModel.GlobalAssets; }
            set { ViewModel.GlobalAssets = value; }
        }

        public IPublisher Publisher
        {
            get { return ViewModel.Publisher; }
            set { ViewModel.Publisher = value; }
        }

        public string[] GetSubscribedTopics()
        {
            return ViewModel.GetSubscribedTopics();
        }

        public void ReceiveMessage(IMessage message)
        {
            ViewModel.ReceiveMessage(message);
        }

        public string GetUid()
        {
            return ViewModel.GetUid();
        }
    }
}
