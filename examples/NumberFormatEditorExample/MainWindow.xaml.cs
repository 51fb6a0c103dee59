namespace NumberFormatEditorExample
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    using Core.Utils.StringFormat;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using NumberFormatEditor.Model;

    /// <summary>
    /// Opens the simple dialog on one target and the advanced one on several, and shows what
    /// comes back: the format string and a sample value in that format.
    /// </summary>
    public partial class MainWindow : Window
    {
        public sealed class Example : ObservableObject
        {
            private string _Result = "Open a dialog and press OK.";

            public string Result
            {
                get { return _Result; }
                set { Set(() => Result, ref _Result, value); }
            }

            public FormatTarget Single { get; } = new FormatTarget { Name = "Value" };

            public ObservableCollection<FormatTarget> Several { get; } = new ObservableCollection<FormatTarget>
            {
                new FormatTarget { Name = "Revenue" },
                new FormatTarget { Name = "Duration", DatabaseDefault = "0.00" }
            };

            public ICommand SimpleCompletedCommand { get; }
            public ICommand AdvancedCompletedCommand { get; }

            public Example()
            {
                // The simple dialog edits a fresh copy and hands back only its format.
                SimpleCompletedCommand = new RelayCommand<FormatDefinition>(f =>
                {
                    Single.Format.Assign(f);
                    Result = Describe(Single);
                });
                // The advanced dialog edits the targets themselves and hands them back.
                AdvancedCompletedCommand = new RelayCommand<IList<FormatTarget>>(t =>
                {
                    Result = string.Join("\n", t.Select(Describe));
                });
            }

            private static string Describe(FormatTarget t)
            {
                if (t.UseDBDefault)
                {
                    return t.Name + ": database default " + t.DatabaseDefault;
                }
                return t.Name + ": " + (t.Format.AsTime ? "time" : t.Format.NumberFormat.FormatString) + ", sample " + t.Format;
            }
        }

        public MainWindow()
        {
            InitializeComponent();
            DataContext = new Example();
        }
    }
}
