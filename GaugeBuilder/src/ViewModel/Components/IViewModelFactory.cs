using Core.Utils;

namespace GaugeBuilder.ViewModel.Components
{
    /// <summary>
    /// Builds new parts, each with its model and default settings.
    /// </summary>
    public interface IViewModelFactory
    {
        ViewModelWithParts BuildGauge(WorkingDir workingDir, string title = "");

        ViewModelWithParts BuildSpeedometer(string absoluteImageFilePath = "");

        ViewModelWithParts BuildIcon();

        ViewModelWithParts BuildTickScale();

        ComponentViewModelBase BuildTick();

        ComponentViewModelBase BuildTickValue();

        ComponentViewModelBase BuildRange(string absoluteImageFilePath = "");

        ComponentViewModelBase BuildImage(string absoluteImageFilePath);
    }
}
