using System.Collections.Generic;
using System.Linq;
using Core.Command;
using GaugeBuilder.ViewModel.Command;
using Xunit;

namespace GaugeBuilder.Tests.Components
{
    /// <summary>
    /// The designer's own commands need component view models, which do not load without WPF;
    /// these steps only log.
    /// </summary>
    public class CommandAdvisorTests
    {
        private class Step : ICommand
        {
            private readonly string _name;
            private readonly List<string> _log;
            public Step(string name, List<string> log) { _name = name; _log = log; }
            public void Do() { _log.Add("do " + _name); }
            public void Undo() { _log.Add("undo " + _name); }
        }

        private readonly List<string> _log = new List<string>();
        private readonly CommandAdvisor _advisor = new CommandAdvisor();

        [Fact]
        public void UndoAndRedoTheLatestStep()
        {
            // A nudge of several parts is one composite step, as ViewModelWithParts records it.
            var nudge = new CompositeCommand();
            nudge.Add(new Step("a", _log));
            nudge.Add(new Step("b", _log));
            _advisor.Add(new Step("first", _log));
            _advisor.Add(nudge);

            _advisor.Undo();
            _advisor.Redo();

            Assert.Equal(new[] { "undo b", "undo a", "do a", "do b" }, _log);
            Assert.True(_advisor.CanUndo);
        }

        [Fact]
        public void UndoStopsAtTheFirstStepAndLeavesRedoOpen()
        {
            _advisor.Undo();
            Assert.False(_advisor.CanUndo);
            Assert.False(_advisor.CanRedo);

            _advisor.Add(new Step("x", _log));
            _advisor.Undo();
            _advisor.Undo();

            Assert.Equal(new[] { "undo x" }, _log);
            Assert.False(_advisor.CanUndo);
            Assert.True(_advisor.CanRedo);
        }

        [Fact]
        public void ANewStepDropsTheRedoHistory()
        {
            _advisor.Add(new Step("x", _log));
            _advisor.Undo();
            _advisor.Add(new Step("y", _log));
            Assert.True(_advisor.CanUndo);
            Assert.False(_advisor.CanRedo);

            _advisor.Redo();

            Assert.Equal(new[] { "undo x", "do y" }, _log);
        }

        [Fact]
        public void TheOldestStepsAreDroppedPastAHundred()
        {
            for (var i = 0; i < 150; i++)
                _advisor.Add(new Step(i.ToString(), _log));

            for (var i = 0; i < 150; i++)
                _advisor.Undo();

            Assert.DoesNotContain("undo 0", _log);
            Assert.Equal(Enumerable.Range(50, 100).Reverse().Select(i => "undo " + i), _log.Take(100));
        }
    }
}
