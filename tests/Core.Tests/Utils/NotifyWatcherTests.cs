using System;
using System.Collections.Generic;
using Core.Utils;
using GalaSoft.MvvmLight;
using Xunit;

namespace Core.Tests.Utils
{
    public class NotifyWatcherTests
    {
        private class Leaf : ObservableObject
        {
            private int _value;
            public int Value { get { return _value; } set { Set(() => Value, ref _value, value); } }
            public Uri Plain { get; set; }
        }

        private class Root : ObservableObject
        {
            private Leaf _target;
            public Leaf Target { get { return _target; } set { Set(() => Target, ref _target, value); } }
            public void ReplaceAll(Leaf target) { _target = target; RaisePropertyChanged((string)null); }
        }

        [Fact]
        public void CallbackFollowsTheChainWhenLeafOrLinkChanges()
        {
            var first = new Leaf();
            var root = new Root { Target = first };
            var seen = new List<object>();
            var watcher = new NotifyWatcher<Root>(root);
            watcher.Add(x => x.Target.Value, seen.Add);

            first.Value = 1;
            root.Target = new Leaf { Value = 2 };
            first.Value = 3;              // no longer in the chain
            root.Target = null;

            Assert.Equal(new object[] { 1, 2, null }, seen);
        }

        [Fact]
        public void NullPropertyNameReadsEveryWatchedChildAgain()
        {
            var root = new Root { Target = new Leaf() };
            var seen = new List<object>();
            var watcher = new NotifyWatcher<Root>(root);
            watcher.Add(x => x.Target.Value, seen.Add);

            root.ReplaceAll(new Leaf { Value = 5 });

            Assert.Equal(new object[] { 5 }, seen);
        }

        [Fact]
        public void CleanupDetachesHandlers()
        {
            var root = new Root { Target = new Leaf() };
            var seen = new List<object>();
            var watcher = new NotifyWatcher<Root>(root);
            watcher.Add(x => x.Target.Value, seen.Add);

            watcher.Cleanup();
            root.Target.Value = 1;
            root.Target = new Leaf();

            Assert.Empty(seen);
        }

        [Fact]
        public void RootMustNotifyAndNotBeNull()
        {
            Assert.Throws<ArgumentNullException>(() => new NotifyWatcher<Root>(null));
            Assert.Throws<ArgumentException>(() => new NotifyWatcher<object>(new object()));
        }

        [Fact]
        public void LinkThatDoesNotNotifyCannotBeWatchedThrough()
        {
            var watcher = new NotifyWatcher<Root>(new Root { Target = new Leaf() });
            Assert.Throws<NotSupportedException>(() => watcher.Add(x => x.Target.Plain.Host, _ => { }));
        }
    }
}
