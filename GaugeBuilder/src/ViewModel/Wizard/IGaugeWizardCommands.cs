namespace GaugeBuilder.ViewModel.Wizard
{
    /// <summary>
    /// What the gauge wizard asks of the main window.
    /// </summary>
    public interface IGaugeWizardCommands
    {
        bool CanOpenWizard();

        void CreateIconGauge(string name, string[] iconImagePaths);

        void CreateSpeedometerGauge(string name, string backgroundImagePath, string needleImagePath);

        void OpenExisting(string path);
    }
}
