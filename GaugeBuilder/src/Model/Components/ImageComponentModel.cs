/*
 * Models an image placed on the gauge: file name, display name, colour and clickable flags, an ID
 * and an optional rotation. Rotation is stored as four integers that all start at -361, and
 * HasRotation reports rotation as present when any of them differs from that marker. AddRotation
 * fills them with a pivot near the bottom and a sweep from -90 to 90 degrees, and RemoveRotation
 * restores the marker. Unlike gauges, images accept any position, including negative ones.
 */
using GalaSoft.MvvmLight.Messaging;
using GaugeBuilder.Model.Message;
using System.Windows;

namespace GaugeBuilder.Model.Components
{
    public class ImageComponentModel : ComponentModelWithBounds
    {
        #region Fields
        private bool _clickable;
        private bool _color;
        private string _filename;
        /// <summary>
        /// -1 means no ID has been given.
        /// </summary>
        private int _id = -1;
        /// <summary>
        /// -361 in any of these four fields means "not set"; HasRotation and RemoveRotation rely on
        /// this value.
        /// </summary>
        private int _rotateCenterLeft = -361;
        private int _rotateCenterTop = -361;
        private int _rotateSpanMaxAngle = -361;
        private int _rotateSpanMinAngle = -361;
        #endregion

        #region Filename property
        public string Filename
        {
            get
            {
                return _filename;
            }
            set
            {
                if (_filename == value)
                {
                    return;
                }

                _filename = value;
                RaisePropertyChanged("Filename");
            }
        }
        #endregion

        #region FilePath property
        /// <summary>
        /// Plain auto-property: setting it raises no PropertyChanged.
        /// </summary>
        public string FilePath { get; set; }
        #endregion

        #region PrettyName
        string prettyName;
        /// <summary>
        /// The setter has no equality check, so every assignment raises PropertyChanged.
        /// </summary>
        public string PrettyName
        {
            get
            {
                return prettyName;
            }
            set
            {
                prettyName = value;
                RaisePropertyChanged("PrettyName");
            }
        }
        #endregion

        #region Color property
        public bool Color
        {
            get
            {
                return _color;
            }
            set
            {
                if (_color == value)
                {
                    return;
                }

                _color = value;
                RaisePropertyChanged("Color");
            }
        }
        #endregion

        #region Clickable property
        public bool Clickable
        {
            get
            {
                return _clickable;
            }
            set
            {
                if (_clickable == value)
                {
                    return;
                }

                _clickable = value;
                RaisePropertyChanged("Clickable");
            }
        }
        #endregion

        #region RotateCenterTop property
        public int RotateCenterTop
        {
            get
            {
                return _rotateCenterTop;
            }
            set
            {
                if (_rotateCenterTop == value)
                {
                    return;
                }

                _rotateCenterTop = value;
                RaisePropertyChanged("RotateCenterTop");
            }
        }
        #endregion

        #region RotateCenterLeft property
        public int RotateCenterLeft
        {
            get
            {
                return _rotateCenterLeft;
            }
            set
            {
                if (_rotateCenterLeft == value)
                {
                    return;
                }

                _rotateCenterLeft = value;
                RaisePropertyChanged("RotateCenterLeft");
            }
        }
        #endregion

        #region RotateSpanMinAngle property
        public int RotateSpanMinAngle
        {
            get
            {
                return _rotateSpanMinAngle;
            }
            set
            {
                if (_rotateSpanMinAngle == value)
                {
                    return;
                }

                _rotateSpanMinAngle = value;
                RaisePropertyChanged("RotateSpanMinAngle");
            }
        }
        #endregion

        #region RotateSpanMaxAngle property
        public int RotateSpanMaxAngle
        {
            get
            {
                return _rotateSpanMaxAngle;
            }
            set
            {
                if (_rotateSpanMaxAngle == value)
                {
                    return;
                }

                _rotateSpanMaxAngle = value;
                RaisePropertyChanged("RotateSpanMaxAngle");
            }
        }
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

        #region HasRotation property
        public bool HasRotation
        {
            get
            {
                // One field away from -361 is enough; for example, setting only RotateSpanMaxAngle
                // to 45 still yields true.
                if (RotateCenterLeft != -361 || RotateCenterTop != -361 ||
                    RotateSpanMinAngle != -361 || RotateSpanMaxAngle != -361)
                {
                    return true;
                }

                return false;
            }
            // Needed for binding
            set { }
        }
        #endregion

        public bool IsRotateImageModel { get; set; }

        #region Methods

        /// <summary>
        /// Shallow copy through MemberwiseClone: every field at every level of the hierarchy is
        /// copied as it is, so reference-typed values are shared with the original. The copy also
        /// keeps the runtime type of this instance.
        /// </summary>
        public ImageComponentModel Clone()
        {
            return (ImageComponentModel)MemberwiseClone();
        }

        internal void AddRotation()
        {
            // Places the pivot centred horizontally and half a width above the bottom edge, using
            // integer division. Example: width 40 and height 100 give RotateCenterLeft 20 and
            // RotateCenterTop 80; width 41 also gives 20.
            RotateCenterTop = BoundsHeight - BoundsWidth / 2;
            RotateCenterLeft = BoundsWidth / 2;

            // Each of these four assignments raises its own PropertyChanged when the value
            // changes.
            RotateSpanMinAngle = -90;
            RotateSpanMaxAngle = 90;
        }

        internal void RemoveRotation()
        {
            // Restoring all four markers makes HasRotation false again.
            RotateCenterLeft = -361;
            RotateCenterTop = -361;

            RotateSpanMinAngle = -361;
            RotateSpanMaxAngle = -361;
        }

        #endregion

        /// <summary>
        /// Allows positions down to int.MinValue, so an image may sit partly or wholly left of or
        /// above the origin; the size limit is int.MaxValue.
        /// </summary>
        protected override Rect GetConstraints()
        {
            return new Rect(int.MinValue, int.MinValue, int.MaxValue, int.MaxValue);
        }
    }
}
