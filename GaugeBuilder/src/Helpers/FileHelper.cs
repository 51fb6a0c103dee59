/*
 * Manages one fixed folder under the system temp path. It builds a WorkingDir over that folder,
 * runs a caller-supplied strategy against a file in it with a completion handler attached, and
 * removes the folder with its contents. Both CreateWorkingDir and DeleteTemporaryFiles resolve the
 * same path from GaugeBuilderDirName.
 */
using System;
using System.IO;
using Core.Utils;

namespace GaugeBuilder.Helpers
{
    public static class FileHelper
    {
        public const string DefaultConfigFileName = "Configurator.xml";
        public const string GaugeBuilderDirName = "MelmetixGaugeBuilder";

        private static EventHandler _onDoneEventhandler;
        private static IDoToFileStrategy _doToFileStrategy;

        public static void DoToFile(
            WorkingDir workingDir,
            string filename,
            IDoToFileStrategy doToFileStrategy,
            EventHandler onDone)
        {
            // The strategy and handler are kept in static fields, and the handler is attached to
            // OnDone before the strategy runs, so a completion raised during DoToFile reaches it.
            _doToFileStrategy = doToFileStrategy;
            _onDoneEventhandler = onDone;
            _doToFileStrategy.OnDone += _onDoneEventhandler;
            // go!
            _doToFileStrategy.DoToFile(workingDir, filename);
            // cleanup
            _doToFileStrategy = null;
        }

        public static WorkingDir CreateWorkingDir()
        {
            var dirName = Path.Combine(Path.GetTempPath(), GaugeBuilderDirName);
            return new WorkingDir(dirName);
        }

        public static void DeleteTemporaryFiles()
        {
            string path = Path.Combine(Path.GetTempPath(), GaugeBuilderDirName);

            if (Directory.Exists(path))
            {
                var dir = new DirectoryInfo(path);

                // A recursive delete fails on read-only files, so every file's attributes are
                // reset to Normal before the folder is removed.
                foreach (FileInfo file in dir.EnumerateFiles("*", SearchOption.AllDirectories))
                {
                    file.Attributes = FileAttributes.Normal;
                }

                foreach (DirectoryInfo subDir in dir.EnumerateDirectories("*", SearchOption.AllDirectories))
                {
                    // Subdirectory attributes are reduced to just Directory, which clears flags
                    // such as read-only or hidden before the delete.
                    subDir.Attributes = FileAttributes.Directory;
                }

                Directory.Delete(path, true);
            }
        }
    }
}
