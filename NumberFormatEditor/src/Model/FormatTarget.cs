/*
 * Describes one target to format as an observable object: its name, icon, optional database
 * default text, a flag for using that default, and its FormatDefinition. Setters raise change
 * notifications through MvvmLight's Set. UseDBDefault is true only when the stored flag is set and
 * DatabaseDefault is non-empty, so either setter can change it.
 */
using Core.Utils.StringFormat;
using GalaSoft.MvvmLight;

namespace NumberFormatEditor.Model
{
    public class FormatTarget : ObservableObject
    {
        private string _Name;

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                Set(() => Name, ref _Name, value);
            }
        }

        private string _Icon;

        public string Icon
        {
            get
            {
                return _Icon;
            }
            set
            {
                Set(() => Icon, ref _Icon, value);
            }
        }

        private string _DatabaseDefault;

        public string DatabaseDefault
        {
            get
            {
                return _DatabaseDefault;
            }
            set
            {
                // Compare the effective value before and after. For example, with the stored flag
                // true and DatabaseDefault "", UseDBDefault reads false; setting "x" makes it true
                // and raises its notification.
                bool wasUseDB = UseDBDefault;
                if (Set(() => DatabaseDefault, ref _DatabaseDefault, value))
                    if (UseDBDefault != wasUseDB)
                        RaisePropertyChanged(() => UseDBDefault);
            }
        }

        private bool _UseDBDefault;

        public bool UseDBDefault
        {
            get
            {
                // The stored flag is kept while the text is empty, so it takes effect again once
                // DatabaseDefault becomes non-empty.
                return !string.IsNullOrEmpty(DatabaseDefault) && _UseDBDefault;
            }
            set
            {
                var wasUseDB = UseDBDefault;

                _UseDBDefault = value;

                // Notifies only when the effective value flips, so setting true while
                // DatabaseDefault is empty raises nothing.
                if (wasUseDB != UseDBDefault)
                    RaisePropertyChanged(() => UseDBDefault);
            }
        }

        public FormatDefinition Format { get; private set; }

        public FormatTarget()
        {
            Format = new FormatDefinition();
        }

        /// <summary>
        /// Copies name, icon and database default only. The copy gets a new FormatDefinition from
        /// the parameterless constructor, and its UseDBDefault starts false.
        /// </summary>
        public FormatTarget(FormatTarget source)
            : this()
        {
            Name = source.Name;
            Icon = source.Icon;
            DatabaseDefault = source.DatabaseDefault;
        }

        /// <summary>
        /// Does not chain to the parameterless constructor, so Format is exactly the given
        /// instance.
        /// </summary>
        public FormatTarget(FormatDefinition format)
        {
            Format = format;
        }
    }
}
