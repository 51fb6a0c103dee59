using Newtonsoft.Json;

namespace Core.Com {
  /// <summary>
  /// A message carrying JSON: a string payload is taken as JSON already, any other payload is
  /// serialized with Json.NET.
  /// </summary>
  public class JsonMessage : Message, IJsonMessage {
    public JsonMessage(string topic, string json) : base(topic) {
      Json = json;
    }

    public JsonMessage(string topic, object payload) : this(topic, JsonConvert.SerializeObject(payload)) {
    }

    public string Json { get; private set; }
  }
}
