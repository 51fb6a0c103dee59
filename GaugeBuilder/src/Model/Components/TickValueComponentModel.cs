/*
 * Holds a tick label's alignment to a nearby tick as two strings. While a backing field is still
 * empty, its getter returns a placeholder ("tvDown" or "thRight") and starts a task. After a short
 * sleep, that task sets the centred value if the field is still empty and then raises
 * PropertyChanged, so listeners move from the placeholder to the centred value.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using GaugeBuilder.Helpers.Constants;

namespace GaugeBuilder.Model.Components
{
    public class TickValueComponentModel : ComponentModelWithFont
    {
        #region fields & properties

        /// <summary>
        /// Delay in milliseconds before the deferred default is applied.
        /// </summary>
        private const int SleepInterval = 100;

        /// <summary>
        /// Vertical alignment to a nearby tick ('tvDown','tvUp','tvCenter')
        /// </summary>
        public string Vertical
        {
            get
            {
                if (_vertical == string.Empty)
                {
                    // Same issue as in Align to Parent
                    Task.Factory.StartNew(() =>
                    {
                        // Each read made while the field is empty starts another task; each stores
                        // the default only if the field is still empty, in one atomic step, so
                        // the later ones and a value the user set meanwhile are left alone.
                        System.Threading.Thread.Sleep(SleepInterval);
                        if (ReferenceEquals(System.Threading.Interlocked.CompareExchange(ref _vertical, TextGrowthVerticalAlignment.Center, string.Empty), string.Empty))
                        {
                            RaisePropertyChanged("Vertical");
                        }
                    });

                    return TextGrowthVerticalAlignment.Down;
                }
                else
                {
                    return _vertical;
                }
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

        /// <summary>
        /// Horizontal alignment to a nearby tick ('thLeft','thRight','thCenter')
        /// </summary>
        public string Horizontal
        {
            get
            {
                if (_horizontal == "")
                {
                    // Same issue as in Align to Parent
                    Task.Factory.StartNew(() =>
                    {
                        System.Threading.Thread.Sleep(SleepInterval);
                        if (ReferenceEquals(System.Threading.Interlocked.CompareExchange(ref _horizontal, TextGrowthHorizontalAlignment.Center, string.Empty), string.Empty))
                        {
                            RaisePropertyChanged("Horizontal");
                        }
                    });

                    return TextGrowthHorizontalAlignment.Right; // This is the first value shown :(
                }
                else
                {
                    return _horizontal;
                }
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

        /// <summary>
        /// Both start empty, which triggers the deferred defaults; assigning an empty string later
        /// brings the placeholder behaviour back.
        /// </summary>
        private string _horizontal = String.Empty;
        private string _vertical = String.Empty;
        #endregion

        protected override Rect GetConstraints()
        {
            return DefaultConstraints;
        }
    }
}
