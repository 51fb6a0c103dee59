using System;
using System.ComponentModel;
using System.Xml.Linq;

namespace Core.Utils.StringFormat
{
    /// <summary>
    /// How a value is shown: as a number through NumberFormat, or as a time through DateFormat.
    /// Edits of the number format are raised as a change of NumberFormat, so a listener on this
    /// object hears every change.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class FormatDefinition : GalaSoft.MvvmLight.ObservableObject
    {
        #region Constants & Variables
        /// <summary>
        /// The value ToString formats as a sample, the one the positive part of the editor shows.
        /// </summary>
        private const double SampleValue = 1234.56;
        private bool _AsTime;
        private readonly FormatAsDate _dateFormat;
        #endregion

        #region Constructor
        public FormatDefinition()
        {
            NumberFormat = new FormatAsNumber();
            NumberFormat.PropertyChanged += NumberFormat_PropertyChanged;
            // Time values are counted in seconds and shown down to the second.
            _dateFormat = new FormatAsDate { SourceTimeUnit = TimeUnit.Seconds, DisplayTimeUnit = TimeUnit.Seconds };
        }
        #endregion

        #region Properties
        public bool AsTime
        {
            get { return _AsTime; }
            set
            {
                Set(() => AsTime, ref _AsTime, value);
            }
        }

        public FormatAsNumber NumberFormat { get; private set; }

        /// <summary>
        /// The time format used while AsTime is set; null otherwise.
        /// </summary>
        public FormatAsDate DateFormat
        {
            get { return AsTime ? _dateFormat : null; }
        }
        #endregion

        #region Methods
        private void NumberFormat_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(() => NumberFormat);
        }

        public void Assign(FormatDefinition source)
        {
            AsTime = source.AsTime;
            NumberFormat.FormatString = source.NumberFormat.FormatString;
        }

        /// <summary>
        /// Writes the format as an element: &lt;format astime="false" numberformat="Standard" /&gt;
        /// </summary>
        public XElement SaveXml(string elementName)
        {
            return new XElement(elementName,
                new XAttribute("astime", AsTime),
                new XAttribute("numberformat", NumberFormat.FormatString ?? string.Empty));
        }

        /// <summary>
        /// Reads an element written by SaveXml; a missing attribute leaves its value as it is.
        /// </summary>
        public void LoadXml(XElement formatElement)
        {
            var asTimeAttribute = formatElement.Attribute("astime");
            if (asTimeAttribute != null)
            {
                AsTime = (bool)asTimeAttribute;
            }
            var numberFormatAttribute = formatElement.Attribute("numberformat");
            if (numberFormatAttribute != null)
            {
                NumberFormat.FormatString = numberFormatAttribute.Value;
            }
        }

        /// <summary>
        /// A sample value in this format; a malformed number format gives the format string.
        /// </summary>
        public override string ToString()
        {
            if (AsTime)
            {
                return DateFormat.FormatDate(SampleValue);
            }
            try
            {
                return NumberFormat.FormatNumber(SampleValue);
            }
            catch (FormatException)
            {
                return NumberFormat.FormatString;
            }
        }
        #endregion
    }
}
