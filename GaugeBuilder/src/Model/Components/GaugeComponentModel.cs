/*
 * Describes a whole gauge: its title, a system flag, inner margins and the running application's
 * version, on top of the bounds handling from ComponentModelWithBounds. Each setter stores the
 * value and raises PropertyChanged only when the value differs. MarginBounds packs the four
 * margins into a Thickness on demand. Bounds use the default constraints, so the gauge's origin
 * can never be negative.
 */
using GalaSoft.MvvmLight.Messaging;
using GaugeBuilder.Model.Message;
using System;
using System.Reflection;
using System.Windows;

namespace GaugeBuilder.Model.Components
{
    public class GaugeComponentModel : ComponentModelWithBounds
    {
        #region Fields
        public bool NeededToMoveTextFromOldVersion = false;
        /// <summary>
        /// Margins start at 5 on every side.
        /// </summary>
        private int _marginBoundsBottom = 5;
        private int _marginBoundsLeft = 5;
        private int _marginBoundsRight = 5;
        private int _marginBoundsTop = 5;
        private bool _system;
        private string _title = "New Gauge1";
        #endregion

        #region Version property
        /// <summary>
        /// Read from the entry assembly on every access, so it reports the executable's version
        /// rather than this library's.
        /// </summary>
        public Version Version => Assembly.GetEntryAssembly().GetName().Version;
        #endregion

        #region Title property
        public string Title
        {
            get
            {
                // A null title is shown as an empty string, while the field itself keeps null.
                if (_title == null)
                {
                    return string.Empty;
                }
                return _title;
            }
            set
            {
                if (_title == value)
                {
                    return;
                }

                _title = value;
                RaisePropertyChanged("Title");
            }
        }
        #endregion

        #region System property

        public bool System
        {
            get { return _system; }
            set
            {
                if (_system == value)
                {
                    return;
                }

                _system = value;
                RaisePropertyChanged("System");
            }
        }

        #endregion

        #region MarginBoundsLeft property
        public int MarginBoundsLeft
        {
            get
            {
                return _marginBoundsLeft;
            }
            set
            {
                if (_marginBoundsLeft == value)
                {
                    return;
                }

                _marginBoundsLeft = value;
                RaisePropertyChanged("MarginBoundsLeft");
            }
        }
        #endregion

        #region MarginBoundsTop property
        public int MarginBoundsTop
        {
            get
            {
                return _marginBoundsTop;
            }
            set
            {
                if (_marginBoundsTop == value)
                {
                    return;
                }

                _marginBoundsTop = value;
                RaisePropertyChanged("MarginBoundsTop");
            }
        }
        #endregion

        #region MarginBoundsRight property
        public int MarginBoundsRight
        {
            get
            {
                return _marginBoundsRight;
            }
            set
            {
                if (_marginBoundsRight == value)
                {
                    return;
                }

                _marginBoundsRight = value;
                RaisePropertyChanged("MarginBoundsRight");
            }
        }
        #endregion

        #region MarginBottom property
        public int MarginBoundsBottom
        {
            get
            {
                return _marginBoundsBottom;
            }
            set
            {
                if (_marginBoundsBottom == value)
                {
                    return;
                }

                _marginBoundsBottom = value;
                RaisePropertyChanged("MarginBoundsBottom");
            }
        }
        #endregion

        #region Thickness property
        /// <summary>
        /// Built fresh on each read in the order left, top, right, bottom. It raises no
        /// notification of its own, so changes are reported only through the four margin
        /// properties.
        /// </summary>
        public Thickness MarginBounds => new Thickness(MarginBoundsLeft, MarginBoundsTop, MarginBoundsRight, MarginBoundsBottom);
        #endregion

        #region Constructor
        public GaugeComponentModel()
        {
        }
        #endregion

        #region GetConstraints
        /// <summary>
        /// Uses the default limits: left and top must be at least 0, so SetBounds(new Rect(-5, 0,
        /// 100, 100)) is ignored.
        /// </summary>
        protected override Rect GetConstraints()
        {
            return base.DefaultConstraints;
        }
        #endregion
    }
}
