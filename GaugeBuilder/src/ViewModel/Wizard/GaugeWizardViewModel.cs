/*
 * The gauge wizard: a new icon gauge from a name and its state images, a new speedometer gauge
 * from a name, a background image and a needle image, or an existing gauge from a folder of .cab
 * files. Finish hands the choice to the main window through IGaugeWizardCommands and then raises
 * Finished so that the window closes. File prompts go through ImageFileHelper and CabDialogHelper.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GaugeBuilder.Helpers;
using GaugeBuilder.Model.Wizard;

namespace GaugeBuilder.ViewModel.Wizard
{
    /// <summary>
    /// What the wizard makes or opens.
    /// </summary>
    public enum GaugeWizardChoice
    {
        IconGauge,
        SpeedometerGauge,
        OpenExisting
    }

    /// <summary>
    /// A .cab file of the gauge folder with what GaugeInfoFactory read from it.
    /// </summary>
    public class ExistingGauge
    {
        public ExistingGauge(string filePath, IGaugeInfo info)
        {
            FilePath = filePath;
            Info = info;
        }

        public string FilePath { get; private set; }

        public string FileName { get { return Path.GetFileName(FilePath); } }

        public IGaugeInfo Info { get; private set; }
    }

    public class GaugeWizardViewModel : ViewModelBase
    {
        private readonly IGaugeWizardCommands _commands;

        private GaugeWizardChoice _choice = GaugeWizardChoice.IconGauge;
        private string _gaugeName = string.Empty;
        private string _selectedIconImagePath;
        private string _backgroundImagePath = string.Empty;
        private string _needleImagePath = string.Empty;
        private string _gaugeDirectory;
        private ExistingGauge _selectedGauge;

        /// <summary>
        /// The gauges of gaugeDirectory are listed at once.
        /// </summary>
        public GaugeWizardViewModel(IGaugeWizardCommands commands, string gaugeDirectory)
        {
            _commands = commands;
            IconImagePaths = new ObservableCollection<string>();
            IconImagePaths.CollectionChanged += (s, e) => FinishCommand.RaiseCanExecuteChanged();
            Gauges = new ObservableCollection<ExistingGauge>();

            AddIconImagesCommand = new RelayCommand(() => AddIconImages(ImageFileHelper.PromptForImagePaths("Select State Images")));
            RemoveIconImageCommand = new RelayCommand(() => IconImagePaths.Remove(SelectedIconImagePath), () => SelectedIconImagePath != null);
            BrowseBackgroundImageCommand = new RelayCommand(() => BackgroundImagePath = _PromptForImagePath("Select Background Image", BackgroundImagePath));
            BrowseNeedleImageCommand = new RelayCommand(() => NeedleImagePath = _PromptForImagePath("Select Needle Image", NeedleImagePath));
            BrowseGaugeDirectoryCommand = new RelayCommand(_BrowseGaugeDirectory);
            FinishCommand = new RelayCommand(Finish, CanFinish);

            GaugeDirectory = gaugeDirectory;
        }

        /// <summary>
        /// Raised after Finish has handed the gauge to the main window.
        /// </summary>
        public event EventHandler Finished;

        #region Choice properties
        public GaugeWizardChoice Choice
        {
            get { return _choice; }
            set
            {
                if (_choice == value)
                {
                    return;
                }

                _choice = value;
                RaisePropertyChanged("Choice");
                RaisePropertyChanged("IsIconGauge");
                RaisePropertyChanged("IsSpeedometerGauge");
                RaisePropertyChanged("IsOpenExisting");
                FinishCommand.RaiseCanExecuteChanged();
            }
        }

        // One per radio button: setting one true selects it, false is ignored (the button checked
        // instead sets its own).
        public bool IsIconGauge
        {
            get { return Choice == GaugeWizardChoice.IconGauge; }
            set { if (value) Choice = GaugeWizardChoice.IconGauge; }
        }

        public bool IsSpeedometerGauge
        {
            get { return Choice == GaugeWizardChoice.SpeedometerGauge; }
            set { if (value) Choice = GaugeWizardChoice.SpeedometerGauge; }
        }

        public bool IsOpenExisting
        {
            get { return Choice == GaugeWizardChoice.OpenExisting; }
            set { if (value) Choice = GaugeWizardChoice.OpenExisting; }
        }
        #endregion

        #region New gauge properties
        /// <summary>
        /// Title of a new gauge.
        /// </summary>
        public string GaugeName
        {
            get { return _gaugeName; }
            set
            {
                if (Set(() => GaugeName, ref _gaugeName, value))
                {
                    FinishCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// The icon's state images, lowest threshold first.
        /// </summary>
        public ObservableCollection<string> IconImagePaths { get; private set; }

        public string SelectedIconImagePath
        {
            get { return _selectedIconImagePath; }
            set
            {
                if (Set(() => SelectedIconImagePath, ref _selectedIconImagePath, value))
                {
                    RemoveIconImageCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string BackgroundImagePath
        {
            get { return _backgroundImagePath; }
            set
            {
                if (Set(() => BackgroundImagePath, ref _backgroundImagePath, value))
                {
                    FinishCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string NeedleImagePath
        {
            get { return _needleImagePath; }
            set
            {
                if (Set(() => NeedleImagePath, ref _needleImagePath, value))
                {
                    FinishCommand.RaiseCanExecuteChanged();
                }
            }
        }
        #endregion

        #region Existing gauge properties
        /// <summary>
        /// Setting the folder lists its gauges again.
        /// </summary>
        public string GaugeDirectory
        {
            get { return _gaugeDirectory; }
            set
            {
                _gaugeDirectory = value;
                RaisePropertyChanged("GaugeDirectory");
                _ListGauges();
            }
        }

        public ObservableCollection<ExistingGauge> Gauges { get; private set; }

        public ExistingGauge SelectedGauge
        {
            get { return _selectedGauge; }
            set
            {
                if (Set(() => SelectedGauge, ref _selectedGauge, value))
                {
                    FinishCommand.RaiseCanExecuteChanged();
                }
            }
        }
        #endregion

        #region Commands
        public RelayCommand AddIconImagesCommand { get; private set; }

        public RelayCommand RemoveIconImageCommand { get; private set; }

        public RelayCommand BrowseBackgroundImageCommand { get; private set; }

        public RelayCommand BrowseNeedleImageCommand { get; private set; }

        public RelayCommand BrowseGaugeDirectoryCommand { get; private set; }

        public RelayCommand FinishCommand { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// Adds the image files among filePaths in their order; other files are left out.
        /// </summary>
        internal void AddIconImages(IEnumerable<string> filePaths)
        {
            if (filePaths == null)
            {
                return;
            }

            foreach (var filePath in filePaths.Where(_IsImageFile))
            {
                IconImagePaths.Add(filePath);
            }
        }

        /// <summary>
        /// A new gauge needs a name; an icon gauge at least one state image, a speedometer gauge
        /// both its images. Only a gauge the GaugeBuilder can edit is opened.
        /// </summary>
        public bool CanFinish()
        {
            switch (Choice)
            {
                case GaugeWizardChoice.IconGauge:
                    return !string.IsNullOrWhiteSpace(GaugeName) && IconImagePaths.Count > 0;
                case GaugeWizardChoice.SpeedometerGauge:
                    return !string.IsNullOrWhiteSpace(GaugeName) && _IsImageFile(BackgroundImagePath) && _IsImageFile(NeedleImagePath);
                default:
                    return SelectedGauge != null && SelectedGauge.Info.Supported;
            }
        }

        public void Finish()
        {
            if (!CanFinish())
            {
                return;
            }

            switch (Choice)
            {
                case GaugeWizardChoice.IconGauge:
                    _commands.CreateIconGauge(GaugeName, IconImagePaths.ToArray());
                    break;
                case GaugeWizardChoice.SpeedometerGauge:
                    _commands.CreateSpeedometerGauge(GaugeName, BackgroundImagePath, NeedleImagePath);
                    break;
                default:
                    _commands.OpenExisting(SelectedGauge.FilePath);
                    break;
            }

            Finished?.Invoke(this, EventArgs.Empty);
        }

        private static bool _IsImageFile(string filePath)
        {
            // File.Exists first: it is false for empty or malformed paths, on which IsImage throws.
            return File.Exists(filePath) && ImageFileHelper.IsImage(filePath);
        }

        /// <summary>
        /// Lists the .cab files of the folder by name; a file that cannot be read as a gauge is
        /// left out.
        /// </summary>
        private void _ListGauges()
        {
            SelectedGauge = null;
            Gauges.Clear();
            if (string.IsNullOrEmpty(GaugeDirectory) || !Directory.Exists(GaugeDirectory))
            {
                return;
            }

            foreach (var filePath in Directory.GetFiles(GaugeDirectory, "*.cab").OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                try
                {
                    Gauges.Add(new ExistingGauge(filePath, GaugeInfoFactory.Build(filePath)));
                }
                catch (Exception)
                {
                    // Not a gauge
                }
            }
        }

        private void _BrowseGaugeDirectory()
        {
            string cabFilename;
            if (CabDialogHelper.OpenDialog(GaugeDirectory, out cabFilename))
            {
                GaugeDirectory = Path.GetDirectoryName(cabFilename);
                SelectedGauge = Gauges.FirstOrDefault(g => string.Equals(g.FilePath, cabFilename, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// A cancelled prompt keeps the current path.
        /// </summary>
        private static string _PromptForImagePath(string caption, string currentPath)
        {
            var imagePath = ImageFileHelper.PromptForImagePath(caption);
            return string.IsNullOrEmpty(imagePath) ? currentPath : imagePath;
        }
        #endregion
    }
}
