/*
 * Formats a numeric duration given in one time unit as text in another, and raises change
 * notifications when either unit changes. The integer value of each TimeUnit indexes the three
 * arrays, which run days, hours, minutes, seconds, milliseconds. FormatDate first converts the
 * input to days. For days or hours it returns one rounded number; otherwise it walks from hours
 * down to the display unit, building an hours:minutes:seconds.milliseconds string with the
 * culture's separators.
 */
using System;
using System.Text;
using System.Globalization;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Core.Utils.StringFormat
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class FormatAsDate : GalaSoft.MvvmLight.ObservableObject
    {
        #region Constants & Variables
        /// <summary>
        /// How many of each unit make one of the unit before it, for example 60 seconds per minute.
        /// </summary>
        private readonly int[] timeStepSize = new[] { 1,  24,    60,    60,     1000    };
        /// <summary>
        /// Number of each unit in one day; dividing by the source unit's entry turns the input into
        /// days.
        /// </summary>
        private readonly double[] timeUnitConvertToDays = new double[] { 1, 24, 1440, 86400, 86400000 };
        private String[] timeUnit = new[] { "d", "h", "m", "s", "ms" };
        private TimeUnit _DisplayTimeUnit;
        private TimeUnit _SourceTimeUnit;
        #endregion

        #region Constructor
        public FormatAsDate()
            : this(System.Globalization.CultureInfo.CurrentCulture)
        {

        }
        public FormatAsDate(IFormatProvider FormatProvider)
        {
            _formatProvider = FormatProvider;
        }

        public FormatAsDate(FormatAsDate source)
        {
            Assign(source);
        }
        #endregion

        #region Properties

        public TimeUnit SourceTimeUnit
        {
            get { return _SourceTimeUnit; }
            set
            {
                Set(() => SourceTimeUnit, ref _SourceTimeUnit, value);
            }
        }
        public TimeUnit DisplayTimeUnit
        {
            get { return _DisplayTimeUnit; }
            set
            {
                Set(() => DisplayTimeUnit, ref _DisplayTimeUnit, value);
            }
        }



        #endregion
        IFormatProvider _formatProvider;

        #region Methods
        /// <summary>
        /// Copies straight into the backing fields and bypasses Set, so no property-change
        /// notification is raised for the copied units.
        /// </summary>
        public void Assign(FormatAsDate source)
        {
            _formatProvider = source._formatProvider;
            _DisplayTimeUnit = source.DisplayTimeUnit;
            _SourceTimeUnit = source.SourceTimeUnit;

        }

        public String FormatDate(double Number)
        {
            // Both casts need a provider that supplies number and date-time format info, as a
            // CultureInfo does.
            NumberFormatInfo NfI = (NumberFormatInfo)_formatProvider.GetFormat(typeof(NumberFormatInfo));
            DateTimeFormatInfo DtI = (DateTimeFormatInfo)_formatProvider.GetFormat(typeof(DateTimeFormatInfo));

            bool IsNegative = Number < 0;

            int indexSource = (int)SourceTimeUnit;
            int indexTo = (int)DisplayTimeUnit;
            var NumberInSourceDays = Number / timeUnitConvertToDays[indexSource];
            // Days and hours give a single rounded number with no separators, and the number
            // carries its own sign; 5400 seconds shown as hours is 1.5, which rounds to even as
            // "2".
            if ((this.DisplayTimeUnit == TimeUnit.Days) || (this.DisplayTimeUnit == TimeUnit.Hours)) 
                return Math.Round(NumberInSourceDays * timeUnitConvertToDays[indexTo]).ToString("0", _formatProvider);
                
            StringBuilder b = new StringBuilder();
            TimeUnit u = TimeUnit.Hours;
            // The walk always starts at whole hours, which are not folded into days: two days
            // shown in minutes gives "48:00".
            double t = Math.Abs(NumberInSourceDays) * timeUnitConvertToDays[(int)u];
            int intValue;

            do
            {
                intValue = (int)Math.Round(t);

                // When rounding went up, the unit is taken back by one unless it is the last unit
                // shown or the remainder would itself round to a full next unit, and milliseconds
                // are held at 999. With display seconds, 5399 seconds gives 29.983 minutes, which
                // rounds to 30; the remainder of 59 seconds is below 60, so 29 is kept and the
                // result is "1:29:59".
                if (intValue > t)
                {
                    if (u == TimeUnit.MilliSecs)
                    {
                        if (intValue >= timeStepSize[(int)u])
                        {
                            //round up
                            intValue--;
                        }
                    }
                    else if (u < DisplayTimeUnit)
                    {
                        double remainderInNextUnit = (t - (intValue - 1)) * timeStepSize[(int)u + 1];
                        if (Math.Round(remainderInNextUnit) < timeStepSize[(int)u + 1])
                        {
                            intValue--;
                        }
                    }
                }

                // Leading zero units are skipped, so the first number is not zero-padded; the
                // display unit itself is always shown, so zero gives "0".
                if (b.Length > 0 || intValue > 0 || u == DisplayTimeUnit)
                {
                    if (u == TimeUnit.MilliSecs)
                    {
                        // When no larger unit was written, the milliseconds stand alone, so 0.5
                        // seconds gives "500".
                        if (b.Length > 0) b.Append(NfI.NumberDecimalSeparator);
                        b.Append(intValue.ToString("000", _formatProvider));
                        break;
                    }
                    else if (b.Length > 0)
                    {
                        b.Append(DtI.TimeSeparator).Append(intValue.ToString("00", _formatProvider));
                    }
                    else
                    {
                        b.Append(intValue.ToString("0", _formatProvider));
                    }
                }

                if (u == TimeUnit.MilliSecs) break;
                u++;
                t = (t - intValue) * timeStepSize[(int)u];
                // A round-up that was kept leaves a small negative remainder, which is clamped so
                // that the next unit shows 00.
                if (t < 0) t = 0;
            }
            while (u <= DisplayTimeUnit); // either process next, or stop here

            // The digits are built from the magnitude, and the sign goes in front.
            if (IsNegative) return NfI.NegativeSign + b;
            else return b.ToString();
            
        }
        #endregion
    }

}
