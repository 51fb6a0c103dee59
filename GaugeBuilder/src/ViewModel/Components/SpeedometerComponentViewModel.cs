/*
 * Drives a speedometer built from image parts. It keeps every other part's rotate centre on the
 * first part's centre, and shows a 32-pixel rotate handle whose drag moves that centre. It also
 * plays a looping preview that turns each speedometer image from its minimum to its maximum angle.
 * Changes to Parts wire or unwire per-image handlers, re-align centres and, once the view's
 * borders are found through _ItemsControl, build the handle. During preview a DispatcherTimer
 * copies the storyboard time into SliderPosition every 100 ms, while a slider value set from
 * elsewhere ends the preview and seeks there.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Command;
using GaugeBuilder.Helpers;
using GaugeBuilder.Model.Components;

namespace GaugeBuilder.ViewModel.Components
{
    public class SpeedometerComponentViewModel : ViewModelWithParts
    {
        #region Types and Object Type Fields
        /// <summary>
        /// Property names compared with PropertyChangedEventArgs.PropertyName in the handlers
        /// below; each must match the name the model or view model actually raises, or the matching
        /// case never runs.
        /// </summary>
        private const string boundsLeft = "BoundsLeft";
        private const string boundsTop = "BoundsTop";
        private const string isSelected = "IsSelected";
        private const string isVisibleInUI = "IsVisibleInUI";
        private const string isRotateImageVisible = "IsRotateImageVisible";
        /// <summary>
        /// Preview cycle length in milliseconds; dividing by MillisecondsPerSliderUnit gives slider
        /// units, so 8000 / 1000 = 8 slider units per cycle.
        /// </summary>
        private const double CycleTime = 8000;
        private const double MillisecondsPerSliderUnit = 1000;
        /// <summary>
        /// Timer interval in milliseconds for slider updates during preview, also used as the delay
        /// before rotation borders are repointed after a Parts change.
        /// </summary>
        private const int SliderStepFrequency = 100;
        /// <summary>
        /// Assigned from outside; every visual-tree search starts from its item containers, and
        /// while it is null FindControl returns null and FindAllControls an empty list, so no
        /// handle is built and no animation is added.
        /// </summary>
        public ItemsControl _ItemsControl;
        /// <summary>
        /// One slot per part, kept in step by _Parts_CollectionChanged; only slot 0 is ever given a
        /// value (the rotate handle), every other slot stays null.
        /// </summary>
        private ObservableCollection<ImageComponentViewModel> _RotateImageModelList;
        #endregion
        #region Non Public Properties and Fields
        private bool _isPreviewing;
        private double _sliderPosition;
        private DispatcherTimer _timer;
        /// <summary>
        /// The slider step the last timer tick applied, so the SliderPosition setter can tell a
        /// tick's update from any other change.
        /// </summary>
        private double _timerSliderOffset;
        /// <summary>
        /// The image part selected most recently through the tracker; it is deselected when another
        /// image is selected, when the speedometer is selected or when the handle is deselected,
        /// and reselected while the handle moves.
        /// </summary>
        private ImageComponentViewModel _lastSelectedImageComponent;
        #endregion
        #region Constructors

        public SpeedometerComponentViewModel(SpeedometerComponentModel model)
        {
            Model = model;

            // Toggling is only enabled while the speedometer itself is selected; the IsPreviewing
            // change is what starts or pauses the storyboard, through _PropertyChanged.
            TogglePreviewCommand = new RelayCommand(() => IsPreviewing = !IsPreviewing, () => IsSelected);
            // Stop first pauses through IsPreviewing, then stops the storyboard and rewinds to 0,
            // so a later slider move away from 0 can restart it paused.
            StopPreviewCommand = new RelayCommand(() =>
            {
                IsPreviewing = false;
                StoryboardManager.StopStoryboard();
                SliderPosition = 0;
            });

            Parts.CollectionChanged += _Parts_CollectionChanged;
            PropertyChanged += _PropertyChanged;
            SliderMouseCommand = new RelayCommand(SliderMouseDown);

            // The IsPreviewing setter writes _timer.IsEnabled, so the timer must exist before any
            // command or handler can set preview.
            InitializeTimer();
            InitializeStoryboard();
        }

        ~SpeedometerComponentViewModel()
        {
            Parts.CollectionChanged -= _Parts_CollectionChanged;
            PropertyChanged -= _PropertyChanged;
        }

        #endregion

        #region Public Properties and Fields

        public SpeedometerComponentModel Model { get; private set; }

        /// <summary>
        /// The timer and the handle's visibility are updated even when the value is unchanged;
        /// MvvmLight's Set raises the notification only on a real change, which _PropertyChanged
        /// turns into StartStoryboard or PauseStoryboard.
        /// </summary>
        public bool IsPreviewing
        {
            get { return _isPreviewing; }
            set
            {
                _timer.IsEnabled = value;
                // Slot 0 holds the handle only after InjectClonedDataContext has built it; until
                // then it is null or the list is empty, and the handle is left alone.
                if (RotateImageModelList.Any() && RotateImageModelList[0] != null)
                {
                    RotateImageModelList[0].IsRotateImageVisible = !value;
                }

                Set(() => IsPreviewing, ref _isPreviewing, value);
            }
        }

        public ICommand TogglePreviewCommand { get; set; }

        public ICommand StopPreviewCommand { get; set; }

        /// <summary>
        /// Created on first read, so callers never meet a null list.
        /// </summary>
        private ObservableCollection<ImageComponentViewModel> RotateImageModelList
        {
            get
            {
                if (_RotateImageModelList == null)
                {
                    _RotateImageModelList = new ObservableCollection<ImageComponentViewModel>();
                }
                return _RotateImageModelList;
            }
            set
            {
                _RotateImageModelList = value;
            }
        }

        /// <summary>
        /// 8000 / 1000 = 8, so the slider runs 0 to 8, one unit per second of the cycle.
        /// </summary>
        public double SliderMaxValue { get { return CycleTime / MillisecondsPerSliderUnit; } }

        public ICommand SliderMouseCommand { get; set; }

        public StoryboardManager StoryboardManager { get; private set; }

        /// <summary>
        /// Set by the timer while previewing and by the user otherwise; the steps below keep the
        /// storyboard's position and state in line with the slider.
        /// </summary>
        public double SliderPosition
        {
            get { return _sliderPosition; }
            set
            {
                // double.Epsilon is the smallest positive double, so only an exact repeat is
                // ignored.
                if (Math.Abs(value - _sliderPosition) < double.Epsilon)
                {
                    return;
                }


                // The first move away from 0 with a stopped storyboard starts it and pauses it at
                // once, so it can be seeked without playing; e.g. dragging from 0 to 3 while
                // selected starts, pauses and then seeks to 3000 ms if the manager reports Paused.
                if (!_isPreviewing && StoryboardManager.State == StoryboardState.Stopped && _sliderPosition.Equals(0))
                {
                    StoryboardManager.StartStoryboard();
                    StoryboardManager.PauseStoryboard();
                }

                // Scrubbing while paused: slider units times 1000 give the seek offset, e.g. 2.5
                // gives 2500 ms; this only happens while the speedometer is selected.
                if (!_isPreviewing && StoryboardManager.State == StoryboardState.Paused && IsSelected)
                {
                    StoryboardManager.SeekStoryboard(value * MillisecondsPerSliderUnit);
                }

                // A timer tick moves the slider by exactly _timerSliderOffset; any other step
                // during preview ends the preview and seeks. E.g. a tick from 2.2 to 2.3 with
                // offset 0.1 passes, but a drag from 2.3 to 5.0 (step 2.7, not 0.1) pauses and
                // seeks to 5000 ms.
                if (IsPreviewing && Math.Abs(Math.Abs(value - _sliderPosition) - Math.Abs(_timerSliderOffset)) > 0.0001)
                {
                    IsPreviewing = false;
                    StoryboardManager.SeekStoryboard(value * MillisecondsPerSliderUnit);
                }

                _sliderPosition = value;
                RaisePropertyChanged("SliderPosition");
            }
        }

        #endregion


        #region Non public methods

        private void InitializeTimer()
        {
            // A DispatcherTimer ticks on the dispatcher thread, so TimerOnTick may read the
            // storyboard and set bound properties directly; it starts enabled only if preview is
            // already on.
            _timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(SliderStepFrequency)
            };
            _timer.Tick += TimerOnTick;
            _timer.IsEnabled = IsPreviewing;
        }

        private void InitializeStoryboard()
        {
            // One storyboard for the whole component, 8000 ms per cycle, repeating forever and
            // created in the Stopped state; ConfigureStoryboard is handed to the manager to fill
            // in the animations.
            StoryboardManager = new StoryboardManager(
                new Storyboard
                {
                    AutoReverse = false,
                    BeginTime = TimeSpan.FromSeconds(0.0),
                    Duration = TimeSpan.FromMilliseconds(CycleTime),
                    RepeatBehavior = RepeatBehavior.Forever
                },
                StoryboardState.Stopped)
            {
                ConfigurationAction = ConfigureStoryboard
            };
        }

        private void ConfigureStoryboard(Storyboard storyboard)
        {
            // As the icon's: stopped and emptied, then rebuilt for the image parts shown now.
            storyboard.Stop();
            storyboard.Children.Clear();
            // One animation per image border found in the view; borders whose DataContext is not
            // an ImageComponentViewModel get none.
            foreach (var border in FindAllControls<Border>(x => x.Name == "SpeedometerImageBorder"))
            {
                var image = border.DataContext as ImageComponentViewModel;
                if (image == null)
                {
                    continue;
                }

                // The image turns about its rotate centre (the RotateTransform of the Image in the
                // border) from its minimum to its maximum angle over one cycle.
                var animation = new DoubleAnimation(image.Model.RotateSpanMinAngle, image.Model.RotateSpanMaxAngle, TimeSpan.FromMilliseconds(CycleTime));
                // Setting the target object rather than a target name means the animation needs no
                // name scope to resolve it.
                Storyboard.SetTarget(animation, border.Child);
                Storyboard.SetTargetProperty(animation, new PropertyPath("RenderTransform.Angle"));
                storyboard.Children.Add(animation);
            }
        }

        /// <summary>
        /// Pressing the slider only ends an active preview; the storyboard is paused where it
        /// stands, so a drag continues from that point.
        /// </summary>
        private void SliderMouseDown()
        {
            if (!IsPreviewing)
            {
                return;
            }

            IsPreviewing = false;
        }

        /// <summary>
        /// A tick arriving after preview was switched off is ignored.
        /// </summary>
        private void TimerOnTick(object sender, EventArgs eventArgs)
        {
            if (!IsPreviewing)
            {
                return;
            }

            // Storyboard time to slider units, e.g. 2300 ms gives 2.3.
            var sliderPosition = StoryboardManager.Storyboard.GetCurrentTime().TotalMilliseconds / MillisecondsPerSliderUnit;

            // Recorded before the assignment so the setter recognises this step as the timer's and
            // keeps the preview running.
            _timerSliderOffset = sliderPosition - SliderPosition;

            SliderPosition = sliderPosition;
        }

        #endregion

        #region Event handlers

        private void _PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == isSelected)
            {
                // Deselecting the speedometer stops the storyboard, ends preview and rewinds the
                // slider; since IsSelected is now false, the reset to 0 does not seek.
                if (IsSelected == false)
                {
                    StoryboardManager.StopStoryboard();
                    IsPreviewing = false;
                    SliderPosition = 0;
                }
                else
                {
                    // Selecting the speedometer drops the selection of the last selected image
                    // part.
                    SafelyDeselectLastSelectedImageComponent();
                }
                HideOrShowRotateImage();
            }

            if (e.PropertyName == "IsPreviewing")
            {
                if (IsPreviewing)
                {
                    StoryboardManager.StartStoryboard();
                }
                else
                {
                    StoryboardManager.PauseStoryboard();
                }
            }
        }

        /// <summary>
        /// Keeps RotateImageModelList in step with Parts and wires or unwires per-image handlers,
        /// with IsLocked raised only during this bookkeeping.
        /// </summary>
        private void _Parts_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IsLocked = true;
            if (e.OldItems != null && e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    var imageComponentViewModel = item as ImageComponentViewModel;
                    if (imageComponentViewModel != null)
                    {
                        // A removed image loses its rotation, its ID is reset to -1 and its
                        // handlers are removed, so it no longer re-aligns centres or feeds the
                        // selection tracker.
                        imageComponentViewModel.Model.RemoveRotation();
                        imageComponentViewModel.Model.ID = -1;
                        imageComponentViewModel.Model.PropertyChanged -= _Part_Image_PropertyChanged;
                        imageComponentViewModel.PropertyChanged -= TrackLastSelectedImageComponent;
                    }
                }
                // One slot is removed at the old index for each Remove notification.
                RotateImageModelList.RemoveAt(e.OldStartingIndex);
            }
            if (e.NewItems != null && e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    var imageComponentViewModel = item as ImageComponentViewModel;
                    if (imageComponentViewModel != null)
                    {
                        // An image that already carries a rotation keeps it; only images without
                        // one get a new rotation.
                        if (!imageComponentViewModel.Model.HasRotation)
                        {
                            imageComponentViewModel.Model.AddRotation();
                        }
                        imageComponentViewModel.Model.ID = -1;
                        imageComponentViewModel.Model.PropertyChanged += _Part_Image_PropertyChanged;
                        imageComponentViewModel.PropertyChanged += TrackLastSelectedImageComponent;
                    }
                }
                // The new slot is null; only InjectClonedDataContext fills slot 0.
                RotateImageModelList.Add(null);
            }
            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                // A Move with no old index adds a null slot; otherwise the slot moves with its
                // part.
                if (e.OldStartingIndex == -1)
                {
                    RotateImageModelList.Add(null);
                }
                else
                {
                    RotateImageModelList.Move(e.OldStartingIndex, e.NewStartingIndex);
                }
            }
            IsLocked = false;
            // Re-aligned after every change, so whichever part is now first becomes the anchor.
            FixRotateCenter();

            // FromCurrentSynchronizationContext throws without a current synchronization context,
            // so this handler must run on a thread that has one, such as the WPF UI thread; the
            // continuation returns there 100 ms later to repoint every rotation border at the
            // handle.
            var uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();

            Task.Delay(SliderStepFrequency , CancellationToken.None)
              .ContinueWith(task => UpdateRotationImageContexts(), CancellationToken.None,
                            TaskContinuationOptions.None, uiScheduler);

            // Builds the handle the first time both named borders are found; later calls only
            // refresh the part handlers.
            InjectClonedDataContext();
        }

        /// <summary>
        /// The first part is the anchor: every other image's rotate centre is rewritten so that
        /// bounds plus centre equals the anchor's. E.g. anchor BoundsLeft 100 plus RotateCenterLeft
        /// 50 gives 150, so a part at BoundsLeft 120 gets RotateCenterLeft 30. Parts that are not
        /// images are hidden but not moved, and nothing is moved if the first part is not an image.
        /// </summary>
        public void FixRotateCenter()
        {
            if (Parts.Any())
            {
                var first = Parts.First() as ImageComponentViewModel;
                for (var i = 1; i < Parts.Count; i++)
                {
                    var svm = Parts[i];
                    svm.IsRotateImageVisible = false;

                    var vm = svm as ImageComponentViewModel;
                    if (vm != null && first != null)
                    {
                        var left = first.Model.BoundsLeft + first.Model.RotateCenterLeft;
                        var top = first.Model.BoundsTop + first.Model.RotateCenterTop;

                        vm.Model.RotateCenterLeft = left - vm.Model.BoundsLeft;
                        vm.Model.RotateCenterTop = top - vm.Model.BoundsTop;
                    }
                }
                Parts.First().IsRotateImageVisible = true;
                HideOrShowRotateImage();
            }
        }

        /// <summary>
        /// The handle in slot 0 is shown while the speedometer, any part or the handle itself is
        /// selected, and hidden otherwise; nothing happens before the handle exists.
        /// </summary>
        private void HideOrShowRotateImage()
        {
            if (!RotateImageModelList.Any())
            {
                return;
            }

            var imageModel = RotateImageModelList[0];

            if (imageModel == null)
            {
                return;
            }

            if (IsSelected)
            {
                imageModel.IsRotateImageVisible = true;
                return;
            }

            if (Parts.Any(t => t.IsSelected))
            {
                imageModel.IsRotateImageVisible = true;
                return;
            }

            if (RotateImageModelList.Any(t => t != null && t.IsSelected))
            {
                imageModel.IsRotateImageVisible = true;
                return;
            }

            imageModel.IsRotateImageVisible = false;
        }

        /// <summary>
        /// Attached to every part by InjectClonedDataContext, so any property change on any part
        /// re-evaluates the handle's visibility.
        /// </summary>
        private void _Part_HideOrShowRotateImage(object sender, PropertyChangedEventArgs e)
        {
            HideOrShowRotateImage();
        }

        /// <summary>
        /// Attached to each image's model; any of its property changes re-aligns all rotate
        /// centres, so moving the first part carries every other centre with it.
        /// </summary>
        private void _Part_Image_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var svm = sender as ImageComponentViewModel;
            if (svm != null)
            {
                
                if (e.PropertyName == "FilePath")
                {   
                    RaisePropertyChanged(() => IsPreviewing);
                }
            }
            FixRotateCenter();
        }
        
        /// <summary>
        /// Delete is blocked while the preview runs.
        /// </summary>
        protected override bool CanExecuteDeleteCommand()
        {
            return !IsPreviewing;
        }

        public override void DeriveAndSetPrettyName()
        {
            PrettyName = "Speedometer";
        }

        /// <summary>
        /// Injects datacontext (by finding controls in visual tree) to our rotation image
        /// </summary>
        public void InjectClonedDataContext()
        {
            foreach (var t in Parts)
            {
                // Removed first, so each part holds the handler once however often this runs.
                t.PropertyChanged -= _Part_HideOrShowRotateImage;
                t.PropertyChanged += _Part_HideOrShowRotateImage;
            }

            // Each search returns the first match in item order; the handle is copied from the
            // rotation border's image and placed on the speedometer border's image, called the
            // centre image below.
            var speedometerImageBorder = FindControl<Border>("SpeedometerImageBorder");
            var rotationImageBorder = FindControl<Border>("RotationImageBorder");

            if (speedometerImageBorder == null || rotationImageBorder == null)
            {
                return;
            }

            var speedometerImageContext = speedometerImageBorder.DataContext as ImageComponentViewModel;
            var imageContext = rotationImageBorder.DataContext as ImageComponentViewModel;

            if (speedometerImageContext == null || imageContext == null)
            {
                return;
            }

            var imageCopy = imageContext.Model.Clone();

            // Prevent reebinding controls every time we have changed the layout
            if (RotateImageModelList.FirstOrDefault() != null)
            {
                return;
            }

            var rotateModel = new ImageComponentViewModel(imageCopy)
                       {
                           FilePath = imageContext.FilePath,
                           ImageSource = imageContext.ImageSource,
                           IsVisibleInUI = imageContext.IsVisibleInUI,
                           IsRotateImageVisible = imageContext.IsRotateImageVisible,
                           Parent = imageContext.Parent,
                           PrettyName = imageContext.PrettyName,
                           IsSelected = imageContext.IsSelected,
                           IsVisibleProperty = false,
                           IsRotateImageModel = true
                       };
            // The handle is 32 by 32, so the 16 used below is half its size and centres the handle
            // on a point.
            rotateModel.Model.BoundsHeight = rotateModel.Model.BoundsWidth = 32;
            rotateModel.Model.IsRotateImageModel = true;

            // Net effect: handle BoundsLeft = centre BoundsLeft + centre RotateCenterLeft - 16, so
            // the handle's middle sits on the centre image's rotate centre. E.g. centre at 100
            // with RotateCenterLeft 50 puts the handle at 134, its middle at 150; the top is
            // placed the same way.
            var width = rotateModel.Model.BoundsLeft - speedometerImageContext.Model.RotateCenterLeft;
            var left = speedometerImageContext.Model.BoundsLeft - width - 16;
            rotateModel.Model.BoundsLeft += left;

            var height = rotateModel.Model.BoundsTop - speedometerImageContext.Model.RotateCenterTop;
            var top = speedometerImageContext.Model.BoundsTop - height - 16;
            rotateModel.Model.BoundsTop += top;

            // Filling slot 0 is what makes later calls return early at the check above.
            RotateImageModelList[0] = rotateModel;

            UpdateRotationImageContexts();
            rotationImageBorder.DataContext = rotateModel;
            // Dragging the handle keeps the last selected image selected, deselecting the handle
            // drops that image, selecting it shows it, and moving it rewrites the rotate centres.
            rotateModel.Model.PropertyChanged += UpdateImageComponentRotationPreview;
            rotateModel.PropertyChanged += TrackRotateModelChanges;
            rotateModel.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == isSelected)
                {
                    var model = sender as ImageComponentViewModel;
                    if (model != null && model.IsSelected)
                    {
                        RotateImageModelList[0].IsRotateImageVisible = true;
                    }
                }
            };
            rotateModel.Model.PropertyChanged += (sender, args) => RotateModelModelPropertyChanged(sender, args, 16, speedometerImageContext);

            // Moves of the centre image nudge the handle, and its selection and visibility are
            // mirrored onto the handle.
            speedometerImageContext.Model.PropertyChanged +=
                (sender, args) => RotationCenterImageModelPropertyChanged(sender, args, rotateModel);

            speedometerImageContext.PropertyChanged +=
                (sender, args) => RotationCenterImagePropertyChanged(sender, args, rotateModel);

            // Raises BoundsLeft and BoundsTop changes on the centre image without moving it, so
            // the handlers just attached run once and set the rotate centres from the handle's
            // position.
            NudgeBounds(speedometerImageContext);

            HideOrShowRotateImage();
        }

        /// <summary>
        /// Forces the rotate image to reposition when the center image is selected (and not moved)
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        /// <param name="rotateModel">The rotate model.</param>
        private void RotationCenterImagePropertyChanged(object sender, PropertyChangedEventArgs args, ImageComponentViewModel rotateModel)
        {
            var model = sender as ImageComponentViewModel;
            if (model == null)
            {
                return;
            }

            // Selecting the centre image selects the handle as well, and hiding it hides the
            // handle.
            switch (args.PropertyName)
            {
                case isSelected:
                    rotateModel.IsSelected = model.IsSelected;
                    break;
                case isVisibleInUI:
                    rotateModel.IsVisibleInUI = model.IsVisibleInUI;
                    break;
                case isRotateImageVisible:
                    rotateModel.IsRotateImageVisible = model.IsRotateImageVisible;
                    break;
            }

            FixRotateCenter();
        }

        /// <summary>
        /// Forces the rotate image to reposition when the center image is moved
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        /// <param name="rotateModel">The rotate model.</param>
        private void RotationCenterImageModelPropertyChanged(object sender, PropertyChangedEventArgs args, ImageComponentViewModel rotateModel)
        {
            var imageComponentModel = sender as ImageComponentModel;
            if (imageComponentModel == null)
            {
                return;
            }

            switch (args.PropertyName)
            {
                // Moving the handle by +1 and back leaves it in place but raises its bounds
                // change, which reruns RotateModelModelPropertyChanged against the centre image's
                // new bounds.
                case boundsLeft:
                    rotateModel.Model.BoundsLeft += 1;
                    rotateModel.Model.BoundsLeft -= 1;
                    break;
                case boundsTop:
                    rotateModel.Model.BoundsTop += 1;
                    rotateModel.Model.BoundsTop -= 1;
                    break;
            }

            FixRotateCenter();
        }

        /// <summary>
        /// Forces the rotate image to reposition when the rotate image is moved
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        /// <param name="fix">Half the handle's size, from its corner to its centre.</param>
        /// <param name="centerImage">The first image, whose rotate centre follows the handle.</param>
        private void RotateModelModelPropertyChanged(object sender, PropertyChangedEventArgs args, int fix, ImageComponentViewModel centerImage)
        {
            var imageComponentModel = sender as ImageComponentModel;
            if (imageComponentModel == null)
            {
                return;
            }
            switch (args.PropertyName)
            {
                case boundsLeft:
                    // The handle's own centre is stored as an absolute position, while the centre
                    // image gets the handle's middle relative to its own bounds; e.g. handle at
                    // 134 and centre image at 100 give RotateCenterLeft 50, which FixRotateCenter
                    // then spreads to the other parts.
                    imageComponentModel.RotateCenterLeft = imageComponentModel.BoundsLeft + fix;
                    centerImage.Model.RotateCenterLeft = imageComponentModel.BoundsLeft - centerImage.Model.BoundsLeft + fix;
                    break;
                case boundsTop:
                    imageComponentModel.RotateCenterTop = imageComponentModel.BoundsTop + fix;
                    centerImage.Model.RotateCenterTop = imageComponentModel.BoundsTop - centerImage.Model.BoundsTop + fix;
                    break;
            }

            FixRotateCenter();
        }

        private static void NudgeBounds(ImageComponentViewModel centerImage)
        {
            // Each +1 and -1 pair leaves the bounds where they were but raises change
            // notifications for their listeners.
            centerImage.Model.BoundsLeft = centerImage.Model.BoundsLeft +  1;
            centerImage.Model.BoundsLeft = centerImage.Model.BoundsLeft - 1;
            centerImage.Model.BoundsTop = centerImage.Model.BoundsTop + 1;
            centerImage.Model.BoundsTop = centerImage.Model.BoundsTop - 1;
        }

        /// <summary>
        /// Searches each item's container for a descendant with the given name and returns the
        /// first hit in item order, or null if there is none or _ItemsControl is unset.
        /// </summary>
        private T FindControl<T>(string name) where T : DependencyObject
        {
            if (_ItemsControl == null)
            {
                return null;
            }

            foreach (var item in _ItemsControl.Items)
            {
                var container = _ItemsControl.ItemContainerGenerator.ContainerFromItem(item) as ContentPresenter;
                var ctrl = VisualHelper.FindChild<T>(container, name);
                if (ctrl != null) return ctrl;
            }
            return null;
        }

        /// <summary>
        /// Items whose container has not been generated are skipped, so the result holds only
        /// matches in realised containers.
        /// </summary>
        private List<T> FindAllControls<T>(Predicate<T> predicate) where T : DependencyObject
        {
            var results = new List<T>();

            if (_ItemsControl == null)
            {
                return results;
            }

            // Loop through each item in the items control
            // associated with this class
            foreach (object item in _ItemsControl.Items)
            {
                // Get the control for each item in order to find
                // its children
                var container = _ItemsControl.ItemContainerGenerator.ContainerFromItem(item) as ContentPresenter;

                // If a control is found
                if (container != null)
                {
                    // Find all children based on the predicate
                    var foundChildren = VisualHelper.FindAllChildren(container, predicate);

                    // Add them to the list to return
                    results.AddRange(foundChildren);
                }
            }

            return results;
        }

        private List<Border> FindRotationImageBorders()
        {
            return FindAllControls<Border>(x => x.Name == "RotationImageBorder");
        }

        /// <summary>
        /// Points every rotation border in the view at the one handle model, whichever item's
        /// template holds the border; does nothing before the handle exists.
        /// </summary>
        private void UpdateRotationImageContexts()
        {
            if (RotateImageModelList == null || RotateImageModelList.Count == 0)
            {
                return;
            }
            var rotationModelImage = RotateImageModelList[0];

            if (rotationModelImage == null)
            {
                return;
            }

            var borders = FindRotationImageBorders();

            foreach (var t in borders)
            {
                t.DataContext = rotationModelImage;
            }
        }

        /// <summary>
        /// Selecting a different image part first deselects the previous one and records the new
        /// one; deselections are ignored here.
        /// </summary>
        private void TrackLastSelectedImageComponent(object sender, PropertyChangedEventArgs args)
        {
            var model = sender as ImageComponentViewModel;
            if (model == null)
            {
                return;
            }

            switch (args.PropertyName)
            {
                case isSelected:
                    if (model.IsSelected && _lastSelectedImageComponent != model)
                    {
                        SafelyDeselectLastSelectedImageComponent();
                        _lastSelectedImageComponent = model;
                    }
                    break;
            }
        }

        /// <summary>
        /// When the handle moves, the last selected image is selected again with its tracker
        /// detached, so dragging the handle does not leave it deselected and does not run the
        /// tracker.
        /// </summary>
        private void UpdateImageComponentRotationPreview(object sender, PropertyChangedEventArgs args)
        {
            var imageComponentModel = sender as ImageComponentModel;
            if (imageComponentModel == null)
            {
                return;
            }

            switch (args.PropertyName)
            {
                case boundsLeft:
                case boundsTop:
                    if (_lastSelectedImageComponent != null)
                    {
                        _lastSelectedImageComponent.PropertyChanged -= TrackLastSelectedImageComponent;
                        _lastSelectedImageComponent.IsSelected = true;
                        _lastSelectedImageComponent.PropertyChanged += TrackLastSelectedImageComponent;
                    }
                    break;
            }
        }

        /// <summary>
        /// Deselecting the handle deselects the last selected image too.
        /// </summary>
        private void TrackRotateModelChanges(object sender, PropertyChangedEventArgs args)
        {
            var model = sender as ImageComponentViewModel;
            if (model == null)
            {
                return;
            }

            switch (args.PropertyName)
            {
                case isSelected:
                    if (!model.IsSelected)
                    {
                        SafelyDeselectLastSelectedImageComponent();
                    }
                    break;
            }
        }

        /// <summary>
        /// The tracker is detached around the write so it does not react to this change; the
        /// reference is kept, so a later handle move can reselect the same image.
        /// </summary>
        private void SafelyDeselectLastSelectedImageComponent()
        {
            if (_lastSelectedImageComponent != null && _lastSelectedImageComponent.IsSelected)
            {
                _lastSelectedImageComponent.PropertyChanged -= TrackLastSelectedImageComponent;
                _lastSelectedImageComponent.IsSelected = false;
                _lastSelectedImageComponent.PropertyChanged += TrackLastSelectedImageComponent;
            }
        }

        #endregion
    }
}
