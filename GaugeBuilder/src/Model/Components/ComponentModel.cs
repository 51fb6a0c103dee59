/*
 * Holds the shared state of positioned, font-bearing gauge components. ComponentModelWithBounds
 * stores an integer rectangle and accepts a new one only when it fits the limits a subclass
 * returns from GetConstraints. ExpandBoundsToContain grows that rectangle through the same check.
 * ComponentModelWithFont adds text styling and subscribes to the default Messenger when it is
 * constructed, so a font or colour broadcast reaches every live instance whose shared font group
 * matches. Every stored property raises PropertyChanged through the base class, which other layers
 * use to keep views and XML descriptions in step.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using GaugeBuilder.Model.Message;

namespace GaugeBuilder.Model.Components
{
    /// <summary>
    /// Base for components with a rectangle; each subclass decides through GetConstraints where
    /// that rectangle may lie and how large it may be.
    /// </summary>
    public abstract class ComponentModelWithBounds : ComponentModelBase
    {
        #region DefaultConstraints property
        /// <summary>
        /// The default constraints
        /// </summary>
        protected Rect DefaultConstraints => new Rect(0, 0, int.MaxValue, int.MaxValue);
        #endregion
        #region Bounds Left, Top, Width, and Height
        /// <summary>
        /// The four sides are kept as integers, and SetBounds truncates fractional Rect values
        /// toward zero before storing them.
        /// </summary>
        private int _boundsHeight;
        private int _boundsLeft;
        private int _boundsTop;
        private int _boundsWidth;
        #endregion
        #region Move-To properties
        /// <summary>
        /// Both start centred; the setters below pass any new value on to MainWindowViewModel.
        /// </summary>
        private string _moveToHorizontal = "thCenter";
        private string _moveToVertical = "tvCenter";
        #endregion
        #region MoveToHorizontal property
        public string MoveToHorizontal
        {
            get
            {
                return _moveToHorizontal;
            }
            set
            {
                // Unlike the bounds setters there is no equality check, so assigning the same
                // value still raises PropertyChanged and calls MainWindowViewModel again.
                _moveToHorizontal = value;
                RaisePropertyChanged("MoveToHorizontal");

                // The field is already updated here, so MoveToHorizontal returns the new value if
                // MainWindowViewModel reads it back.
                MainWindowViewModel.MoveToHorizontal(this, value);
            }
        }
        #endregion

        #region MoveToVertical property
        public string MoveToVertical
        {
            get
            {
                return _moveToVertical;
            }
            set
            {
                _moveToVertical = value;
                RaisePropertyChanged("MoveToVertical");

                // Same order as MoveToHorizontal: store, notify, then hand this component and the
                // value to MainWindowViewModel.
                MainWindowViewModel.MoveToVertical(this, value);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Applies bounds only when left and top are at or beyond the constraint origin and width
        /// and height do not exceed the constraint size; otherwise the call does nothing. Example
        /// with the default constraints: Rect(10.7, 5, 200, 80) becomes left 10, top 5, width 200,
        /// height 80, while Rect(-1, 5, 200, 80) changes nothing. The right and bottom edges are
        /// not compared with the constraint rectangle.
        /// </summary>
        public void SetBounds(Rect bounds)
        {
            var constraints = GetConstraints();

            if (bounds.Left >= constraints.Left && bounds.Top >= constraints.Top &&
                bounds.Width <= constraints.Width && bounds.Height <= constraints.Height)
            {
                // Each side is set separately, so up to four PropertyChanged notifications fire,
                // and a listener may see a partly updated rectangle between them.
                BoundsLeft = (int)bounds.Left;
                BoundsTop = (int)bounds.Top;
                BoundsWidth = (int)bounds.Width;
                BoundsHeight = (int)bounds.Height;
            }
        }

        public Rect GetBounds()
        {
            return new Rect(BoundsLeft, BoundsTop, BoundsWidth, BoundsHeight);
        }

        /// <summary>
        /// Grows the current rectangle to the smallest one covering both it and bounds, and does
        /// nothing when bounds already lies inside. Example: current (0, 0, 50, 50) and bounds (40,
        /// 40, 30, 30) give (0, 0, 70, 70).
        /// </summary>
        public void ExpandBoundsToContain(Rect bounds)
        {
            if (!GetBounds().Contains(bounds))
            {
                // Rect is a value type, so Union changes only this local copy; SetBounds then
                // writes it back.
                var union = GetBounds();
                union.Union(bounds);

                var constraints = GetConstraints();

                // The same limits that SetBounds checks, so a union that breaks them leaves the
                // bounds unchanged without an error.
                if (union.Left >= constraints.Left && union.Top >= constraints.Top &&
                    union.Width <= constraints.Width && union.Height <= constraints.Height)
                {
                    SetBounds(union);
                }
            }
        }
        #endregion

        #region BoundsLeft property

        /// <summary>
        /// Supplies the limits used by SetBounds and ExpandBoundsToContain; each concrete component
        /// chooses its own.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate",
            Justification = "This method needs to overridden in derived class.")]
        protected abstract Rect GetConstraints();

        public int BoundsLeft
        {
            get
            {
                return _boundsLeft;
            }
            set
            {
                // Assigning the same value raises no notification; the other bounds setters follow
                // the same pattern.
                if (_boundsLeft == value)
                {
                    return;
                }

                _boundsLeft = value;
                RaisePropertyChanged("BoundsLeft");
            }
        }
        #endregion

        #region BoundsTop property
        public int BoundsTop
        {
            get
            {
                return _boundsTop;
            }
            set
            {
                if (_boundsTop == value)
                {
                    return;
                }

                _boundsTop = value;
                RaisePropertyChanged("BoundsTop");
            }
        }
        #endregion

        #region BoundsWidth property
        public int BoundsWidth
        {
            get
            {
                return _boundsWidth;
            }
            set
            {
                if (_boundsWidth == value)
                {
                    return;
                }

                _boundsWidth = value;
                RaisePropertyChanged("BoundsWidth");
            }
        }
        #endregion

        #region BoundsHeight property
        public int BoundsHeight
        {
            get
            {
                return _boundsHeight;
            }
            set
            {
                if (_boundsHeight == value)
                {
                    return;
                }

                _boundsHeight = value;
                RaisePropertyChanged("BoundsHeight");
            }
        }
        #endregion
    }

    /// <summary>
    /// Adds font settings that can be changed directly or by Messenger broadcasts filtered by
    /// SharedFontGroupID.
    /// </summary>
    public abstract class ComponentModelWithFont : ComponentModelWithBounds
    {
        #region Fields
        private const int DefaultSharedFontGroupID = -1;

        public const string DefaultFontName = "Arial";
        public const double DefaultFontSize = 12;
        public const string DefaultFontColor = "#000000";
        public const bool DefaultFontBold = false;
        public const bool DefaultFontItalic = false;
        public const bool DefaultFontUnderline = false;

        private bool _fontBold;
        private bool _fontIsDefault;
        private bool _fontItalic;
        private bool _fontUnderline;

        /// <summary>
        /// Sample text for the component; it is a plain field, so changing it raises no
        /// PropertyChanged.
        /// </summary>
        public string Text = "1234";
        private string _fontColor = DefaultFontColor;
        private string _fontName = DefaultFontName;
        private double _fontSize = DefaultFontSize;
        #endregion

        #region Constructor
        /// <summary>
        /// Registers both message handlers with Messenger.Default against this instance, so every
        /// constructed font component starts listening at once. The group ID starts at -1, which
        /// the handlers treat as accepting every group.
        /// </summary>
        public ComponentModelWithFont()
        {
            // Default value
            SharedFontGroupID = DefaultSharedFontGroupID;

            // Messenger
            Messenger.Default.Register<FontUpdatedMessage>(this, FontUpdatedMessageReceived);
            Messenger.Default.Register<FontColorUpdatedMessage>(this, FontColorUpdatedMessageReceived);
        }

        /// <summary>
        /// Removes the two registrations made in the constructor.
        /// </summary>
        ~ComponentModelWithFont()
        {
            // Messenger
            Messenger.Default.Unregister<FontColorUpdatedMessage>(this, FontColorUpdatedMessageReceived);
            Messenger.Default.Unregister<FontUpdatedMessage>(this, FontUpdatedMessageReceived);
        }
        #endregion

        #region SharedFontGroupID property
        /// <summary>
        /// -1 means the component follows every font broadcast; any other value limits it to
        /// messages carrying the same ID.
        /// </summary>
        public int SharedFontGroupID { get; set; }
        #endregion

        #region FontIsDefault property
        public bool FontIsDefault
        {
            get
            {
                return _fontIsDefault;
            }
            set
            {
                if (_fontIsDefault == value)
                {
                    return;
                }

                _fontIsDefault = value;
                RaisePropertyChanged("FontIsDefault");
            }
        }
        #endregion

        #region FontName property
        public string FontName
        {
            get
            {
                return _fontName;
            }
            set
            {
                if (_fontName == value)
                {
                    return;
                }

                _fontName = value;
                RaisePropertyChanged("FontName");
            }
        }
        #endregion

        #region FontSize property
        public double FontSize
        {
            get
            {
                return _fontSize;
            }
            set
            {
                if (_fontSize == value)
                {
                    return;
                }

                _fontSize = value;
                RaisePropertyChanged("FontSize");
            }
        }
        #endregion

        #region FontColor property
        public string FontColor
        {
            get
            {
                return _fontColor;
            }
            set
            {
                if (_fontColor == value)
                {
                    return;
                }

                _fontColor = value;
                RaisePropertyChanged("FontColor");
            }
        }
        #endregion

        #region FontBold property
        public bool FontBold
        {
            get
            {
                return _fontBold;
            }
            set
            {
                if (_fontBold != value)
                {
                    _fontBold = value;
                    RaisePropertyChanged("FontBold");
                }
            }
        }

        #endregion

        #region FontItalic property
        public bool FontItalic
        {
            get
            {
                return _fontItalic;
            }
            set
            {
                if (_fontItalic != value)
                {
                    _fontItalic = value;
                    RaisePropertyChanged("FontItalic");
                }
            }
        }
        #endregion

        #region FontUnderline property
        public bool FontUnderline
        {
            get
            {
                return _fontUnderline;
            }
            set
            {
                if (_fontUnderline != value)
                {
                    _fontUnderline = value;
                    RaisePropertyChanged("FontUnderline");
                }
            }
        }
        #endregion

        #region Messaging
        // Set Color
        private void FontColorUpdatedMessageReceived(FontColorUpdatedMessage msg)
        {
            if (msg != null)
            {
                // A component in group 2 ignores a message for group 5, while a component in group
                // -1 accepts both. A null colour leaves the current colour in place.
                if (SharedFontGroupID != DefaultSharedFontGroupID && msg.SharedFontGroupID != SharedFontGroupID)
                {
                    return;
                }

                if (msg.FontColor != null)
                {
                    FontColor = msg.FontColor;
                }
            }
        }

        // Set font
        private void FontUpdatedMessageReceived(FontUpdatedMessage msg)
        {
            if (msg != null)
            {
                if (SharedFontGroupID != DefaultSharedFontGroupID && msg.SharedFontGroupID != SharedFontGroupID)
                {
                    return;
                }

                // A null or empty name and a size of zero or less mean "not given" and keep the
                // current values.
                if (msg.FontName != null && msg.FontName != string.Empty)
                {
                    FontName = msg.FontName;
                }

                if (msg.FontSize > 0)
                {
                    FontSize = msg.FontSize;
                }

                // The style flags have no such marker and are always overwritten, so a message
                // with all three false clears them.
                FontBold = msg.FontBold;
                FontItalic = msg.FontItalic;
                FontUnderline = msg.FontUnderline;
            }
        }
        #endregion
    }

    /// <summary>
    /// Component with no members of its own beyond ComponentModelBase.
    /// </summary>
    public class IconComponentModel : ComponentModelBase
    {
    }
}
