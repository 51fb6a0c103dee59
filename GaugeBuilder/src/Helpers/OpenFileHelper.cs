using System;
using System.IO;
using Core.Utils;
using GaugeBuilder.ViewModel.Components;

namespace GaugeBuilder.Helpers
{
    public static class OpenFileHelper
    {
        /// <summary>
        /// An open strategy that can hand back the gauge it loaded once it has finished.
        /// </summary>
        public interface IOpenGaugeStrategy : IDoToFileStrategy
        {
            ComponentViewModelBase GetOpenedGauge();
        }

        public static void OpenFile(WorkingDir workingDir, string filename, EventHandler onDone)
        {
            // The strategy is chosen from the file name alone, and the work and onDone run through
            // FileHelper.DoToFile.
            FileHelper.DoToFile(workingDir, filename, _SelectOpenFileStrategy(filename), onDone);
        }

        private static IDoToFileStrategy _SelectOpenFileStrategy(string filename)
        {
            // Only an existing file with a .cab extension, in any letter case, is opened; anything
            // else falls through to the do-nothing strategy.
            if (File.Exists(filename) && Path.GetExtension(filename).Equals(".cab", StringComparison.InvariantCultureIgnoreCase))
            {
                return new AsyncOpenCabFileStrategy();
            }
            return new DoNotOpenStrategy();
        }

        /// <summary>
        /// Fallback for paths that cannot be opened; it reports no gauge and still raises OnDone.
        /// </summary>
        private sealed class DoNotOpenStrategy : DoNothingToFileStrategy, IOpenGaugeStrategy
        {
            public ComponentViewModelBase GetOpenedGauge() { return null; }
        }
    }
}
