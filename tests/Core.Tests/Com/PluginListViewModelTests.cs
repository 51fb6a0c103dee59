using System.Collections.Generic;
using System.Collections.ObjectModel;
using ComHost;
using Core.Com;
using Core.ManagementStudio.Visualization.ViewModel;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
using Xunit;

namespace Core.Tests.Com
{
    public class PluginListViewModelTests
    {
        private readonly HostMessenger _host = new HostMessenger();
        private readonly ComBusTests.Recorder _hostSide = new ComBusTests.Recorder("RequestingPluginList", "AddPlugins");
        private readonly PluginListViewModel _viewModel = new PluginListViewModel();

        public PluginListViewModelTests()
        {
            _host.ComAddSubscriber(_hostSide);
            _viewModel.Publisher = Adapter.Adapt(_host);
        }

        [Fact]
        public void SubscribesToTheBootstrapAndEventsTopics()
        {
            var topics = _viewModel.GetSubscribedTopics();

            Assert.Contains("ComponentComplete", topics);
            Assert.Contains("PluginListProvided", topics);
            Assert.Contains("RenameCategoryFailed", topics);
        }

        [Fact]
        public void ComponentCompleteRequestsThePluginList()
        {
            _host.ComBroadcast(new Message("ComponentComplete"));

            var request = Assert.Single(_hostSide.Received);
            Assert.Equal("RequestingPluginList", request.Topic);
        }

        [Fact]
        public void AddPluginsSendsThePathsAsOneJsonArrayAndNeedsPaths()
        {
            _viewModel.AddPluginCommand.Execute(new[] { @"C:\plugins\a.dll", "b.dll" });

            var message = (IJsonMessage)Assert.Single(_hostSide.Received);
            Assert.Equal("AddPlugins", message.Topic);
            Assert.Equal(new[] { @"C:\plugins\a.dll", "b.dll" }, JsonConvert.DeserializeObject<string[]>(message.Json));
            Assert.False(_viewModel.AddPluginCommand.CanExecute(null));
            Assert.False(_viewModel.AddPluginCommand.CanExecute(new string[0]));
        }

        [Fact]
        public void ANewMessengerReplacesTheOldOne()
        {
            var other = new HostMessenger();
            _viewModel.Publisher = Adapter.Adapt(other);

            _host.ComBroadcast(new Message("ComponentComplete"));
            Assert.Empty(_hostSide.Received);
            other.ComAddSubscriber(_hostSide);
            other.ComBroadcast(new Message("ComponentComplete"));
            Assert.Single(_hostSide.Received);
        }

        [Theory]
        [InlineData("InvalidPluginRejected", true)]
        [InlineData("UpdateChartFailed", true)]
        [InlineData("DeleteCategoryFailed", true)]
        [InlineData("RenameCategoryFailed", true)]
        [InlineData("RenameCategoryFailed", false)]
        public void FailuresAreForwardedToTheViewModelsTokenOnlyWhenJson(string topic, bool json)
        {
            var forwarded = new List<IJsonMessage>();
            var elsewhere = new List<IJsonMessage>();
            var recipient = new object();
            Messenger.Default.Register<IJsonMessage>(recipient, _viewModel, forwarded.Add);
            Messenger.Default.Register<IJsonMessage>(recipient, new object(), elsewhere.Add);
            IMessage message = json ? new JsonMessage(topic, "{\"Reason\":\"x\"}") : new Message(topic);
            try
            {
                _host.ComBroadcast(message);
            }
            finally
            {
                Messenger.Default.Unregister(recipient);
            }

            Assert.Equal(json ? new[] { message } : new IMessage[0], forwarded);
            Assert.Empty(elsewhere);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void DeletedPluginsAreDroppedByNameIgnoringCase(bool json)
        {
            var one = new PluginViewModel("OneVisualization");
            var two = new PluginViewModel("TwoVisualizations");
            _viewModel.Plugins = new ObservableCollection<PluginViewModel> { one, two };
            _viewModel.AvailableCharts = new ObservableCollection<object> { one, two };
            const string names = "[\"onevisualization\",\"Unknown\"]";

            _host.ComBroadcast(json ? new JsonMessage("PluginDeletionConfirmed", names) : new Message("PluginDeletionConfirmed"));

            var left = json ? new[] { two } : new[] { one, two };
            Assert.Equal(left, _viewModel.Plugins);
            Assert.Equal(left, _viewModel.AvailableCharts);
        }
    }
}
