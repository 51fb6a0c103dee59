/*
 * Models one state of an icon: a range whose image parts share its IconID. When IconID changes, or
 * images join or leave, each image's Model.ID is kept equal to the range's IconID, or set to -1
 * once removed, which lets the icon map a selected image back to its range. It also carries the
 * state's color animation and finds the WPF Image elements its images are shown in, so the icon
 * can animate them.
 */
namespace GaugeBuilder.ViewModel.Components
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using Helpers;
    using Model.Components;

    public class RangeComponentViewModel : ViewModelWithParts
    {
        public RangeComponentViewModel(RangeComponentModel model)
        {
            Model = model;
            // Listens on the model, so IconID changes made there, as the icon's numbering does,
            // update the name and the images.
            Model.PropertyChanged += RangeComponentViewModel_PropertyChanged;
            Parts.CollectionChanged += Parts_CollectionChanged;
        }

        ~RangeComponentViewModel()
        {
            Model.PropertyChanged -= RangeComponentViewModel_PropertyChanged;
            Parts.CollectionChanged -= Parts_CollectionChanged;
        }

        public RangeComponentModel Model { get; private set; }

        private void RangeComponentViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IconID":
                    // An IconID change renames the range and pushes the new ID to every image
                    // part, with IsLocked set meanwhile.
                    IsLocked = true;
                    DeriveAndSetPrettyName();
                    foreach (var viewModel in Parts)
                    {
                        if (viewModel is ImageComponentViewModel)
                        {
                            var imageViewModelBase = viewModel as ImageComponentViewModel;
                            imageViewModelBase.Model.ID = Model.IconID;
                        }
                    }
                    IsLocked = false;
                    break;
            }
        }

        private void Parts_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (object item in e.NewItems)
                {
                    if (item is ImageComponentViewModel)
                    {
                        var imageViewModelBase = item as ImageComponentViewModel;
                        // New images take the current IconID; removed ones get -1, so they no
                        // longer match any range.
                        imageViewModelBase.Model.ID = Model.IconID;
                    }
                }
            }
            if (e.OldItems != null)
            {
                foreach (object item in e.OldItems)
                {
                    if (item is ImageComponentViewModel)
                    {
                        var imageViewModelBase = item as ImageComponentViewModel;
                        imageViewModelBase.Model.ID = - 1;
                    }
                }
            }
        }

        public override void DeriveAndSetPrettyName()
        {
            PrettyName = "State";
            // IconID 3 gives State 3, while -1, an unnumbered range, gives just State.
            if (Model.IconID != -1)
            {
                PrettyName += " " + Model.IconID;
            }
        }

        /// <summary>
        /// Represents the animation of each state over the specified period for the range
        /// </summary>
        public ColorAnimation ImageColorAnimation { get; set; }

        /// <summary>
        /// Wrapper for ImageViewModels.
        /// </summary>
        /// <returns>Returns ImageModels for this RangeModel</returns>
        public IEnumerable<ImageComponentViewModel> GetImageModels()
        {
            // Looks up missing views first; images not yet shown in the workspace are left out of
            // the result and tried again on the next call.
            UpdateImageViews();

            return Parts.OfType<ImageComponentViewModel>().Where(x => x.View != null).ToArray();
        }

        /// <summary>
        /// Derives the Images views bound to this model. Used to determine the corresponding Image for Animating.
        /// </summary>
        private void UpdateImageViews()
        {
            foreach (ImageComponentViewModel image in Parts.OfType<ImageComponentViewModel>().Where(x => x.View == null))
            {
                // Searches the workspace's visual tree for the Image whose DataContext is this
                // image view model; once found, it is kept, so later calls skip the search.
                Image imageView = VisualHelper.FindElementByDataContext<Image>(VisualHelper.Workspace, image);
                if (imageView != null)
                {
                    image.View = imageView;
                }
            }
        }

    }
}
