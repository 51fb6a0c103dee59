using System.Collections.Generic;
using ComHost;
using Core.Com;
using Core.ManagementStudio.Visualization.Model;
using Newtonsoft.Json;
using Xunit;

namespace Core.Tests.Com
{
    public class ComBusTests
    {
        internal sealed class Recorder : ISubscriber
        {
            private readonly string[] _topics;
            public readonly List<IMessage> Received = new List<IMessage>();
            public Recorder(params string[] topics) { _topics = topics; }
            public void ReceiveMessage(IMessage message) { Received.Add(message); }
            public string[] GetSubscribedTopics() { return _topics; }
            public string GetUid() { return "recorder"; }
        }

        private sealed class LogPublisher : IPublisher
        {
            public readonly List<string> Log = new List<string>();
            public void AddSubscriber(ISubscriber subscriber) { Log.Add("add " + subscriber.GetUid()); }
            public void RemoveSubscriber(ISubscriber subscriber) { Log.Add("remove " + subscriber.GetUid()); }
            public void Broadcast(IMessage message) { Log.Add("broadcast " + message.Topic); }
        }

        private static class Topics
        {
            public const string A = "A";
            public const string AlsoA = "A";
            public const int Number = 1;
            public static readonly string NotConstant = "R";
            private const string Hidden = "P";
        }

        [Fact]
        public void OnlyPublicStringConstantsAreTopicsAndEachIsKeptOnce()
        {
            var topics = new TopicDictionary();
            topics.AddTopicsFromType(typeof(Topics));
            topics.AddTopicsFromType(typeof(Topics));

            Assert.Equal(new[] { "A" }, topics.GetTopicsAsStrings());
        }

        [Fact]
        public void PayloadObjectIsSerializedAndStringIsTakenAsJson()
        {
            var fromObject = new JsonMessage("DisableChart", new DisableChartMessage { ChartId = "Id#1" });
            var fromString = new JsonMessage("AddPlugins", "[\"a.dll\"]");

            Assert.Equal("Id#1", JsonConvert.DeserializeObject<DisableChartMessage>(fromObject.Json).ChartId);
            Assert.Equal("[\"a.dll\"]", fromString.Json);
        }

        [Fact]
        public void ComMessengerAsPublisherDeliversByTopicUntilRemoved()
        {
            var host = new HostMessenger();
            var recorder = new Recorder("A");
            var publisher = Adapter.Adapt(host);

            publisher.AddSubscriber(recorder);
            publisher.Broadcast(new Message("A"));
            publisher.Broadcast(new Message("B"));
            publisher.RemoveSubscriber(recorder);
            publisher.Broadcast(new Message("A"));

            Assert.Equal(new[] { "A" }, recorder.Received.ConvertAll(m => m.Topic));
            Assert.Same(host, Adapter.Adapt(publisher));
        }

        [Fact]
        public void PublisherAsComMessengerForwardsEveryCall()
        {
            var publisher = new LogPublisher();
            var messenger = Adapter.Adapt(publisher);

            messenger.ComAddSubscriber(new Recorder());
            messenger.ComBroadcast(new Message("A"));
            messenger.ComRemoveSubscriber(new Recorder());

            Assert.Equal(new[] { "add recorder", "broadcast A", "remove recorder" }, publisher.Log);
            Assert.Same(publisher, Adapter.Adapt(messenger));
        }
    }
}
