/*
 * Describes a value range of a gauge: a threshold, whether the threshold value itself belongs to
 * the range, and the ID of an icon tied to it. Each setter stores the value and raises
 * PropertyChanged only when it differs.
 */
namespace GaugeBuilder.Model.Components
{
    public class RangeComponentModel : ComponentModelBase
    {
        #region Fields
        /// <summary>
        /// -1 means no icon is assigned; ranges start inclusive with a threshold of 0.
        /// </summary>
        private int _iconId = -1;
        private bool _inclusive = true;
        private double _threshold;
        #endregion

        #region IconID property
        public int IconID
        {
            get
            {
                return _iconId;
            }
            set
            {
                if (_iconId == value)
                {
                    return;
                }

                _iconId = value;
                RaisePropertyChanged("IconID");
            }
        }
        #endregion

        #region Threshold property
        public double Threshold
        {
            get
            {
                return _threshold;
            }
            set
            {
                // Exact double comparison, so only an identical value suppresses the notification.
                if (_threshold == value)
                {
                    return;
                }

                _threshold = value;
                RaisePropertyChanged("Threshold");
            }
        }
        #endregion

        #region Inclusive property
        public bool Inclusive
        {
            get
            {
                return _inclusive;
            }
            set
            {
                if (_inclusive == value)
                {
                    return;
                }

                _inclusive = value;
                RaisePropertyChanged("Inclusive");
            }
        }
        #endregion

        #region Constructors
        public RangeComponentModel()
        {
        }
        #endregion
    }
}
