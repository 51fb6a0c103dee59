using System;
using ComHost;
using Core.Com;
using Core.Com.MessageTopics.ComponentTopics;
using Core.ManagementStudio.Visualization.Model.MessageTopics;

namespace ComHostExample {
  /// <summary>
  /// Plays the COM host with the stand-in messenger and global assets: asks DotNetControlWrapper
  /// for the plugin list's control, hands it context and messenger, sends ComponentComplete and a
  /// plugin list, and prints what the control's view model broadcasts. Creating the WPF control
  /// needs Windows.
  /// </summary>
  internal static class Program {
    private const string PluginListJson = @"{
  ""Charts"": [
    { ""Id"": ""Id#1"", ""ContainerName"": ""TwoVisualizations"", ""Label"": ""Label1"", ""Description"": ""First description"", ""TemplateId"": ""TemplateId1"", ""LastModified"": ""2015-01-04T12:00:00"" },
    { ""Id"": ""Id#2"", ""ContainerName"": ""TwoVisualizations"", ""Label"": ""Label2"", ""Description"": ""Second description"", ""TemplateId"": ""TemplateId2"", ""LastModified"": ""2015-01-04T12:00:00"" },
    { ""Id"": ""Id#3"", ""ContainerName"": ""OneVisualization"", ""Label"": ""Label3"", ""Description"": ""Third description"", ""TemplateId"": ""TemplateId3"", ""LastModified"": ""2014-12-31T23:59:59"" }
  ],
  ""RootCategory"": { ""Charts"": [ ""Id#2"" ], ""SubCategories"": [ { ""Name"": { ""Text"": ""Sales"" }, ""Charts"": [ ""Id#3"" ] } ] }
}";

    [STAThread]
    private static void Main() {
      var messenger = new HostMessenger();
      messenger.ComAddSubscriber(new Printer());

      using (var wrapper = new DotNetControlWrapper()) {
        wrapper.ComGetWrappedControl("Core.ManagementStudio.Visualization.View.PluginListView");
        wrapper.ComSetContext(new HostGlobalAssets(null));
        wrapper.ComSetMessenger(messenger);
        Console.WriteLine("control " + wrapper.ComGetUid() + " subscribes to: " + string.Join(", ", wrapper.ComGetSubscribedTopics()));

        Console.WriteLine("host sends " + Bootstrap.ComponentComplete);
        messenger.ComBroadcast(new Message(Bootstrap.ComponentComplete));
        Console.WriteLine("host sends " + Events.PluginListProvided);
        messenger.ComBroadcast(new JsonMessage(Events.PluginListProvided, PluginListJson));
      }
    }

    /// <summary>
    /// The host's side of the requests the plugin list sends.
    /// </summary>
    private sealed class Printer : ISubscriber {
      public void ReceiveMessage(IMessage message) {
        var jsonMessage = message as IJsonMessage;
        Console.WriteLine("view model broadcasts " + message.Topic + (jsonMessage != null ? " " + jsonMessage.Json : ""));
      }

      public string[] GetSubscribedTopics() {
        return new[] {Events.RequestingPluginList, Events.AddPlugins, Events.DisableChart};
      }

      public string GetUid() {
        return "host";
      }
    }
  }
}
