/*
 * Creates component view models: each builder makes a fresh model, wraps it in its view model and
 * derives the pretty name before returning it. The speedometer and range builders can start with
 * an image part, added only when the path is non-empty and the file exists. BuildImage itself
 * throws FileNotFoundException for a missing file.
 */
namespace GaugeBuilder.ViewModel.Components.Pre2014
{
    using System.IO;
    using Core.Utils;
    using Helpers;
    using Model.Components.Pre2014;

    public class ViewModelFactory : IViewModelFactory
    {
        public ViewModelWithParts BuildGauge(WorkingDir workingDir, string title = "")
        {
            var model = new GaugeComponentModel();
            // An empty title keeps the model's default title, and the new gauge gets 300 × 300
            // bounds at the origin.
            model.Title = title == string.Empty ? model.Title : title;
            model.SetBounds(new System.Windows.Rect(x: 0, y: 0, width: 300, height: 300));

            var viewModel = new GaugeComponentViewModel(model);
            viewModel.WorkingDir = workingDir;
            viewModel.DeriveAndSetPrettyName();
            return viewModel;
        }

        public ViewModelWithParts BuildSpeedometer(string absoluteImageFilePath = "")
        {
            var model = new SpeedometerComponentModel();
            var viewModel = new SpeedometerComponentViewModel(model);
            viewModel.DeriveAndSetPrettyName();
            // A missing file is passed over here, so the speedometer comes back without an image
            // instead of throwing.
            if (absoluteImageFilePath != "" && File.Exists(absoluteImageFilePath))
            {
                var imageViewModel = BuildImage(absoluteImageFilePath);
                viewModel.AddPart(imageViewModel);
            }
            return viewModel;
        }

        public ViewModelWithParts BuildIcon()
        {
            var model = new IconComponentModel();
            var viewModel = new IconComponentViewModel(model);
            viewModel.DeriveAndSetPrettyName();
            return viewModel;
        }

        public ViewModelWithParts BuildTickScale()
        {
            var model = new TickScaleComponentModel();
            var viewModel = new TickScaleComponentViewModel(model);
            viewModel.DeriveAndSetPrettyName();
            return viewModel;
        }

        public ComponentViewModelBase BuildTick()
        {
            var model = new TickComponentModel();
            var viewModel = new TickComponentViewModel(model);
            viewModel.DeriveAndSetPrettyName();
            return viewModel;
        }

        public ComponentViewModelBase BuildTickValue()
        {
            var model = new TickValueComponentModel();
            var viewModel = new TickValueComponentViewModel(model);
            viewModel.DeriveAndSetPrettyName();
            return viewModel;
        }

        public ComponentViewModelBase BuildRange(string absoluteImageFilePath = "")
        {
            var model = new RangeComponentModel();
            var viewModel = new RangeComponentViewModel(model);
            viewModel.DeriveAndSetPrettyName();
            if (absoluteImageFilePath != "" && File.Exists(absoluteImageFilePath))
            {
                var imageViewModel = BuildImage(absoluteImageFilePath);
                // BuildImage is declared to return ComponentViewModelBase, so the part is added
                // only when it is an image view model.
                if (imageViewModel is ImageComponentViewModel)
                    viewModel.AddPart(imageViewModel);
            }
            return viewModel;
        }

        public ComponentViewModelBase BuildImage(string absoluteImageFilePath)
        {
            if (File.Exists(absoluteImageFilePath))
            {
                var imageModel = new ImageComponentModel();
                var viewModel = new ImageComponentViewModel(imageModel);
                // Setting FilePath first makes the image view model load the bitmap and fill its
                // model. The bounds are then read from the file by ImageFileHelper, and the pretty
                // name falls back to the file name.
                viewModel.FilePath = absoluteImageFilePath;

                var bounds = ImageFileHelper.GetWidthHeightFromImage(viewModel.FilePath);
                ViewModelWithBounds.SetBoundsOn(viewModel, bounds);

                viewModel.DeriveAndSetPrettyName();
                return viewModel;
            }
            throw new FileNotFoundException("File not found", absoluteImageFilePath);
        }
    }
}
