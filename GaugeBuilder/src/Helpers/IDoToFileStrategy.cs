using System;
using Core.Utils;

namespace GaugeBuilder.Helpers
{
    /// <summary>
    /// One piece of work on a gauge file, done against a working directory; OnDone is raised when
    /// it has finished.
    /// </summary>
    public interface IDoToFileStrategy
    {
        event EventHandler OnDone;

        void DoToFile(WorkingDir workingDir, string filename);
    }
}
