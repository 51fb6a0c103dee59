using System;
using System.Windows.Media.Animation;

namespace GaugeBuilder.Helpers
{
    /// <summary>
    /// Tracks a storyboard's state so that start, stop, pause and resume are only applied from the
    /// states where they make sense.
    /// </summary>
    public class StoryboardManager
    {
        /// <summary>
        /// The initial state is taken on trust, so it must match what the storyboard is actually
        /// doing.
        /// </summary>
        public StoryboardManager(Storyboard storyboard, StoryboardState state = StoryboardState.Stopped)
        {
            if (storyboard == null)
                throw new ArgumentNullException("storyboard");
            Storyboard = storyboard;
            State = state;
        }

        public StoryboardManager()
        {
            Storyboard = new Storyboard();
            State = StoryboardState.Stopped;
        }

        public Storyboard Storyboard { get; private set; }
        public StoryboardState State { get; private set; }
        public Action<Storyboard> ConfigurationAction { get; set; }

        public void StartStoryboard()
        {
            switch (State)
            {
                // ConfigurationAction runs only on a fresh start, not on resume, so the start
                // conditions are set before Begin.
                case StoryboardState.Stopped:

                    // First configure storyboard to set up start conditions
                    if (ConfigurationAction != null)
                    {
                        ConfigurationAction.Invoke(Storyboard);
                    }

                    // Then start it
                    Storyboard.Begin();
                    State = StoryboardState.Started;

                    break;

                case StoryboardState.Paused:
                    ResumeStoryboard();
                    break;

                // Starting an already running storyboard does nothing, rather than restarting it.
                case StoryboardState.Started:
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void StopStoryboard()
        {
            if (State == StoryboardState.Stopped)
                return;
            Storyboard.Stop();
            State = StoryboardState.Stopped;
        }

        public void PauseStoryboard()
        {
            if (State != StoryboardState.Started)
                return;
            Storyboard.Pause();
            State = StoryboardState.Paused;
        }

        public void ResumeStoryboard()
        {
            // Resuming from Stopped calls Resume without Begin, yet still marks the state as
            // Started.
            if (State == StoryboardState.Started)
                return;
            Storyboard.Resume();
            State = StoryboardState.Started;
        }

        public void SeekStoryboard(double time)
        {
            // time is in milliseconds. The seek does not change State.
            Storyboard.SeekAlignedToLastTick(TimeSpan.FromMilliseconds(time));
        }
    }
}
