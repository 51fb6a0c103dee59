/*
 * Holds the settings of a tick scale: an ID for bindings (starting at -1), a name (starting as
 * "Scale"), two hide flags and the number format used for the value. Every setter returns early
 * when the value is unchanged and otherwise raises PropertyChanged with the property name, which
 * XML-backed subclasses listen to.
 */
using Core.Utils.StringFormat;
using System.Windows;

namespace GaugeBuilder.Model.Components
{
    public class TickScaleComponentModel : ComponentModelWithFont
    {
        #region fields & properties

        int _id = -1;
        string _name = "Scale";

        /// <summary>
        /// ID for tickscale bindings in the Gauge
        /// </summary>
        public int ID
        {
            get { return _id; }
            set
            {
                if (_id == value)
                    return;

                _id = value;
                RaisePropertyChanged("ID");
            }
        }

        /// <summary>
        /// Name for the TickScale.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                {
                    return;
                }

                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        bool _hideTicks;

        /// <summary>
        /// Hide all ticks and ticklabels
        /// </summary>
        public bool HideTicks
        {
            get { return _hideTicks; }
            set
            {
                if (_hideTicks == value)
                    return;

                _hideTicks = value;
                RaisePropertyChanged("HideTicks");
            }
        }

        bool _hideValue;

        /// <summary>
        /// Hide the numeric value associated with the nearest tick
        /// </summary>
        public bool HideValue
        {
            get { return _hideValue; }
            set
            {
                if (_hideValue == value)
                    return;

                _hideValue = value;
                RaisePropertyChanged("HideValue");
            }
        }

        private FormatDefinition _numberFormatDefinition;

        /// <summary>
        /// Information on how to display the numeric value
        /// </summary>
        [System.CLSCompliant(false)]
        public FormatDefinition NumberFormatDefinition
        {
            // Lazy creation means the getter never returns null: after null is assigned, the next
            // read creates a fresh default format.
            get
            {
                // Can not initialize outside because of "Dependency chain" causing stack overflow
                if (_numberFormatDefinition == null)
                {
                    _numberFormatDefinition = new FormatDefinition();
                }
                return _numberFormatDefinition;
            }
            set
            {
                // Set raises only when the reference differs, while the explicit raise below
                // always runs, so assigning even the same instance notifies listeners.
                Set(ref _numberFormatDefinition, value, "NumberFormatDefinition");
                if (_numberFormatDefinition != null)
                {
                    // Text follows the format's string form; assigning null leaves Text as it was.
                    Text = _numberFormatDefinition.ToString();
                }

                RaisePropertyChanged("NumberFormatDefinition");
            }
        }
        #endregion

        /// <summary>
        /// Tick scales use the default constraints unchanged.
        /// </summary>
        protected override Rect GetConstraints()
        {
            return DefaultConstraints;
        }
    }
}
