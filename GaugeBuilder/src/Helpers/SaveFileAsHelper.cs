using System;
using Core.Utils;
using GaugeBuilder.ViewModel.Components;

namespace GaugeBuilder.Helpers
{
    /// <summary>
    /// Picks a save strategy for a path and runs it against the working directory of the object
    /// being saved.
    /// </summary>
    public static class SaveFileAsHelper
    {
        public interface ISaveGaugeStrategy : IDoToFileStrategy
        {
            void SetGaugeToSave(ViewModelWithParts saveMe);
        }

        public static void SaveFileAs(string filename, object saveMe, EventHandler onDone)
        {
            var doToFileStrategy = _SelectSaveFileAsStrategy(filename);
            // The gauge is handed over only when both the strategy and the object support it;
            // otherwise the strategy runs without one.
            var saveGaugeStrategy = doToFileStrategy as ISaveGaugeStrategy;
            if (saveGaugeStrategy != null && saveMe is ViewModelWithParts)
            {
                saveGaugeStrategy.SetGaugeToSave(saveMe as ViewModelWithParts);
            }
            // saveMe must be non-null here, since its working directory is read whether or not a
            // gauge was set.
            FileHelper.DoToFile(saveMe.GetWorkingDir(), filename, doToFileStrategy, onDone);
        }

        private static IDoToFileStrategy _SelectSaveFileAsStrategy(string filename)
        {
            // Any non-empty name is saved as a cab archive; an empty name leaves the file alone. A
            // null name would throw on Length.
            if (filename.Length > 0)
            {
                return new AsyncSaveCabFileStrategy();
            }
            return new DoNothingToFileStrategy();
        }
    }
}
