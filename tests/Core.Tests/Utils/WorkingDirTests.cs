using System.IO;
using Core.Utils;
using Xunit;

namespace Core.Tests.Utils
{
    public class WorkingDirTests
    {
        private class Holder : IHaveWorkingDir
        {
            public WorkingDir WorkingDir { get; set; }
        }

        [Fact]
        public void TemporaryFolderIsCreatedUnderBaseAndDisposeDeletesItWithReadOnlyContent()
        {
            using (var baseDir = new WorkingDir())
            {
                var dir = new WorkingDir(baseDir.Path);
                Assert.Equal(baseDir.Path, Path.GetDirectoryName(dir.Path));
                Assert.Matches("^[0-9a-f]+$", Path.GetFileName(dir.Path));
                Assert.True(Directory.Exists(dir.Path));

                Directory.CreateDirectory(dir.Combine("sub"));
                File.WriteAllText(dir.Combine("sub", "a.txt"), "a");
                File.SetAttributes(dir.Combine("sub", "a.txt"), FileAttributes.ReadOnly);
                Assert.Equal(new[] { dir.Combine("sub", "a.txt") }, dir.GetFiles("*.txt", SearchOption.AllDirectories));

                dir.Dispose();
                Assert.False(Directory.Exists(dir.Path));
            }
        }

        [Fact]
        public void NamedFolderIsCreatedAndKeptOnDispose()
        {
            using (var baseDir = new WorkingDir())
            {
                string path = baseDir.Combine("kept");
                new WorkingDir(path, false).Dispose();
                Assert.True(Directory.Exists(path));
            }
        }

        [Fact]
        public void IsHandedOverToOnlyTheHolderOfThisInstance()
        {
            using (var dir = new WorkingDir())
            {
                var samePath = new WorkingDir(dir.Path, false);
                Assert.True(dir.IsHandedOverTo(new Holder { WorkingDir = dir }));
                Assert.False(dir.IsHandedOverTo(new Holder { WorkingDir = samePath }));
                Assert.False(dir.IsHandedOverTo(dir));
                Assert.False(dir.IsHandedOverTo(null));
            }
        }
    }
}
