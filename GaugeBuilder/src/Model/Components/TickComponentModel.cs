/*
 * Models a tick label on a scale, a font-bearing component whose Text follows its integer
 * Position. Its Vertical and Horizontal alignments start empty. The first read reports a temporary
 * value and starts a background task that, about 100 ms later, stores a centred alignment unless
 * one was set in the meantime, raising PropertyChanged from that task. Bounds use the default
 * constraints.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using GaugeBuilder.Helpers.Constants;

namespace GaugeBuilder.Model.Components
{
    public class TickComponentModel : ComponentModelWithFont
    {
        #region Fields
        private const int SleepInterval = 100;
        private string _horizontal = string.Empty;

        private int _position;

        private string _vertical = string.Empty;
        #endregion

        public TickComponentModel()
        {
            // Position is still 0 here, so Text becomes "0" instead of the inherited "1234".
            Text = Position.ToString();
        }

        #region Position property
        public int Position
        {
            get
            {
                return _position;
            }
            set
            {
                if (_position == value)
                {
                    return;
                }

                // Text is a field, so this update raises no notification of its own; listeners
                // learn of it through Position.
                Text = value.ToString();

                _position = value;
                RaisePropertyChanged("Position");
            }
        }
        #endregion

        #region Vertical property
        public string Vertical
        {
            get
            {
                if (_vertical == string.Empty)
                {
                    // Every read while the value is still empty starts another task. The task stores
                    // tvCenter only if the field is still empty at that moment, in one atomic step,
                    // so the first task to run sets it and the rest do nothing. A value assigned
                    // within the 100 ms, or while the task runs, is kept.
                    Task.Factory.StartNew(() =>
                    {
                        Thread.Sleep(SleepInterval);
                        if (ReferenceEquals(Interlocked.CompareExchange(ref _vertical, TextGrowthVerticalAlignment.Center, string.Empty), string.Empty))
                        {
                            RaisePropertyChanged("Vertical");
                        }
                    });

                    // Reported only until a value is stored, so a reader sees tvDown first and
                    // tvCenter after the task runs.
                    return TextGrowthVerticalAlignment.Down;
                }

                return _vertical;
            }
            set
            {
                if (_vertical == value)
                {
                    return;
                }

                _vertical = value;
                RaisePropertyChanged("Vertical");
            }
        }
        #endregion

        #region Horizontal property
        public string Horizontal
        {
            get
            {
                if (_horizontal == string.Empty)
                {
                    Task.Factory.StartNew(() =>
                    {
                        Thread.Sleep(SleepInterval);
                        if (ReferenceEquals(Interlocked.CompareExchange(ref _horizontal, TextGrowthHorizontalAlignment.Center, string.Empty), string.Empty))
                        {
                            RaisePropertyChanged("Horizontal");
                        }
                    });

                    // Same scheme as Vertical: thRight at first, thCenter after the delay.
                    return TextGrowthHorizontalAlignment.Right;
                }

                return _horizontal;
            }
            set
            {
                if (_horizontal == value)
                {
                    return;
                }

                _horizontal = value;
                RaisePropertyChanged("Horizontal");
            }
        }
        #endregion

        protected override Rect GetConstraints()
        {
            return DefaultConstraints;
        }
    }
}
