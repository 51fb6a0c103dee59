using System;
using Core.Utils;

namespace GaugeBuilder.Helpers
{
    /// <summary>
    /// Strategy that does no work on the file but still raises OnDone, so callers waiting on
    /// completion are never left hanging.
    /// </summary>
    public class DoNothingToFileStrategy : IDoToFileStrategy
    {
        public event EventHandler OnDone;

        public void DoToFile(WorkingDir workingDir, string filename)
        {
            if (OnDone != null)
            {
                // The sender is this strategy and the event arguments are passed as null.
                OnDone(this, null);
            }
        }
    }
}
