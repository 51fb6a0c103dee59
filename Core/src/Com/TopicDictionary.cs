using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Core.Com {
  /// <summary>
  /// The subscribed topic names. A topic declared twice is kept once.
  /// </summary>
  public class TopicDictionary : IHandleMessageTopics {
    private readonly List<string> _topics = new List<string>();

    public void AddTopicsFromType(Type t) {
      var topics = t.GetFields(BindingFlags.Public | BindingFlags.Static)
                    .Where(field => field.IsLiteral && field.FieldType == typeof(string))
                    .Select(field => (string)field.GetRawConstantValue());
      foreach (var topic in topics) {
        if (!_topics.Contains(topic)) { _topics.Add(topic); }
      }
    }

    public string[] GetTopicsAsStrings() {
      return _topics.ToArray();
    }
  }
}
