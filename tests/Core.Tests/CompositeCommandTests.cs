using System.Collections.Generic;
using Core.Command;
using Xunit;

namespace Core.Tests
{
    public class CompositeCommandTests
    {
        private class Step : ICommand
        {
            private readonly string _name;
            private readonly List<string> _log;
            public Step(string name, List<string> log) { _name = name; _log = log; }
            public void Do() { _log.Add("do " + _name); }
            public void Undo() { _log.Add("undo " + _name); }
        }

        [Fact]
        public void DoRunsChildrenInOrderAndUndoReversesThem()
        {
            var log = new List<string>();
            var composite = new CompositeCommand();
            composite.Add(new Step("a", log));
            composite.Add(new Step("b", log));

            composite.Do();
            composite.Undo();

            Assert.Equal(new[] { "do a", "do b", "undo b", "undo a" }, log);
        }
    }
}
