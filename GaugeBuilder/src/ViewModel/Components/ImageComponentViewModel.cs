/*
 * Wraps one image component: assigning a non-empty FilePath loads the file as an uncached bitmap
 * and copies its path, file name and size into the model. The pretty name falls back to the file
 * name, and the initial offset centers the image. View holds the WPF Image the image is shown in,
 * so ranges can animate it.
 */
namespace GaugeBuilder.ViewModel.Components
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using Helpers;
    using Model.Components;

    public class ImageComponentViewModel : ComponentViewModelBase, IHaveFilePath, IHaveOffset
    {
        private string _filePath;
        private BitmapImage _imageSource;
        private bool isVisibleProperty = true;

        public bool IsRotateImageModel;

        public ImageComponentViewModel(ImageComponentModel model)
        {
            Model = model;

            // Subscribes to its own notifications, so setting FilePath triggers the load in
            // _PropertyChanged.
            PropertyChanged += _PropertyChanged;
        }

        ~ImageComponentViewModel()
        {
            ImageSource = null;
            PropertyChanged -= _PropertyChanged;
        }

        public ImageComponentModel Model { get; private set; }
        public Image View { get; set; }

        public BitmapImage ImageSource
        {
            get { return _imageSource; }
            set
            {
                _imageSource = value;
                RaisePropertyChanged("ImageSource");
            }
        }

        public bool IsVisibleProperty
        {
            get { return isVisibleProperty; }

            set
            {
                isVisibleProperty = value;
                RaisePropertyChanged("IsVisibleProperty");
            }
        }

        public bool InvertIsVisibleProperty
        {
            get { return !IsVisibleProperty; }
        }

        #region IHaveFilePath implementation

        /// <summary>
        /// Reading before a path has been set throws NullReferenceException; DeriveAndSetPrettyName
        /// reads it too, so a path must be set before naming.
        /// </summary>
        public string FilePath
        {
            get
            {
                if (_filePath == null)
                {
                    throw new NullReferenceException("No FilePath set");
                }
                return _filePath;
            }

            set
            {
                if (_filePath == value) return;

                _filePath = value;
                RaisePropertyChanged("FilePath");
            }
        }

        #endregion

        #region IHaveOffset implementation

        public Vector GetOffset()
        {
            return new Vector(0, 0);
        }

        /// <summary>
        /// Half the bounds, negated and truncated toward zero: a 101 × 50 image gives (-50, -25).
        /// </summary>
        public Vector GetInitialOffset()
        {
            var bounds = Model.GetBounds();
            return new Vector((int)(-bounds.Width / 2), (int)(-bounds.Height / 2));
        }

        #endregion

        private void _PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var imageViewModel = sender as ImageComponentViewModel;
            if (imageViewModel == null)
                return;

            switch (e.PropertyName)
            {
                case "FilePath":
                    // An empty path loads nothing, and the model keeps its previous file data.
                    if ( FilePath != "" )
                    {
                        ImageSource = ImageFileHelper.GetNewNoncachedBitmapImageFrom(FilePath);
                        Model.FilePath = FilePath;
                        Model.Filename = Path.GetFileName(FilePath);
                        // Bounds come from the loaded bitmap's Width and Height, truncated to
                        // whole numbers.
                        Model.BoundsWidth = (int) ImageSource.Width;
                        Model.BoundsHeight = (int) ImageSource.Height;
                        GC.Collect();
                    }
                    break;
            }
        }

        /// <summary>
        /// Deleting is blocked only while the parent is a speedometer that is previewing; any other
        /// parent allows it.
        /// </summary>
        protected override bool CanExecuteDeleteCommand()
        {
            return !(Parent is SpeedometerComponentViewModel)
                || !( Parent as SpeedometerComponentViewModel ).IsPreviewing;
        }

        public override void DeriveAndSetPrettyName()
        {
            // A stored pretty name wins over the file name, and the result is written back to the
            // model.
            PrettyName = Model.PrettyName ?? Model.Filename;
            Model.PrettyName = PrettyName;
            Model.FilePath = FilePath;
        }
    }
}
