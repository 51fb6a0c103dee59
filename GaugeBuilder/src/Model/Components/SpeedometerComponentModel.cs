/*
 * Links a speedometer to the gauge through an ID and a usage string; both raise PropertyChanged
 * only on a real change.
 */
namespace GaugeBuilder.Model.Components
{
    public class SpeedometerComponentModel : ComponentModelBase
    {
        #region Fields
        /// <summary>
        /// ID -1 means unassigned; usage defaults to "value".
        /// </summary>
        private int _id = -1;
        private string _usage = "value";
        #endregion

        #region ID property
        public int ID
        {
            get
            {
                return _id;
            }
            set
            {
                if (_id == value)
                {
                    return;
                }

                _id = value;
                RaisePropertyChanged("ID");
            }
        }
        #endregion

        #region Usage property
        public string Usage
        {
            get
            {
                return _usage;
            }
            set
            {
                if (_usage == value)
                {
                    return;
                }

                _usage = value;
                RaisePropertyChanged("Usage");
            }
        }
        #endregion

        #region Constructors
        public SpeedometerComponentModel()
        {
        }
        #endregion
    }
}
