/*
 * Drives an icon component whose range parts are states shown one after another, each range tinted
 * by a color animation lasting StateDuration milliseconds. Adding or removing parts renumbers the
 * ranges' IconIDs, spreads their thresholds evenly over 0 to 100 and rebuilds their color
 * animations. The StoryboardManager calls ConfigureStoryboard, which attaches clones of those
 * animations to each range's colored images. While previewing, a DispatcherTimer advances
 * SliderPosition. That sets VisiblePartIndex and, when paused and selected, seeks the storyboard,
 * so the slider, the visible part and the animation time stay in step. Selecting a part, or an
 * image inside one, also moves VisiblePartIndex to that part.
 */
namespace GaugeBuilder.ViewModel.Components
{
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using Helpers;
    using Model.Components;
    using View.Effects;

    public class IconComponentViewModel : ViewModelWithParts
    {
        /// <summary>
        /// A step of 0.1 every 100 ms moves the slider one whole part per 1000 ms, matching
        /// StateDuration, so slider position times StateDuration is the storyboard time for that
        /// position; position 2.5 maps to 2500 ms.
        /// </summary>
        private const double SliderStepSize = 0.1;
        private const int SliderStepFrequency = 100;
        private const double StateDuration = 1000.0;
        private bool _isPreviewing;
        /// <summary>
        /// -1 means no part is shown; TimerOnTick rewinds to the first part when it sees -1 and
        /// parts exist.
        /// </summary>
        private int _visiblePartIndex = -1;
        private double _sliderPosition;
        private StoryboardManager _storyboardManager;
        private DispatcherTimer _timer;

        public IconComponentViewModel(IconComponentModel model)
        {
            Model = model;
            InitializeStoryboard();
            InitializeTimer();
            // Each collection change runs all four handlers, in the order they are attached here.
            Parts.CollectionChanged += _Parts_UpdateIconIDs;
            Parts.CollectionChanged += _Parts_UpdateVisiblePartIndex;
            Parts.CollectionChanged += UpdateStateImageAnimations;
            Parts.CollectionChanged += UpdateThreshold;
            // Preview can only be toggled while this icon is selected; losing selection stops it
            // through _PropertyChanged.
            TogglePreviewCommand = new GalaSoft.MvvmLight.Command.RelayCommand(TogglePreview, () => IsSelected);
            SliderMouseCommand = new GalaSoft.MvvmLight.Command.RelayCommand(SliderMouseDown);
            StopPreviewCommand = new GalaSoft.MvvmLight.Command.RelayCommand(StopPreview);
            PropertyChanged += _PropertyChanged;
        }

        ~IconComponentViewModel()
        {
            Parts.CollectionChanged -= UpdateThreshold;
            Parts.CollectionChanged -= UpdateStateImageAnimations;
            Parts.CollectionChanged -= _Parts_UpdateVisiblePartIndex;
            Parts.CollectionChanged -= _Parts_UpdateIconIDs;
            PropertyChanged -= _PropertyChanged;
        }

        /// <summary>
        /// Spreads thresholds evenly from 0 in steps of 100 / Parts.Count, rounded to one decimal:
        /// 3 parts get 0, 33.3 and 66.7, and 4 parts get 0, 25, 50 and 75. The step counts every
        /// part, and the loop stops at the first part that is not a range, leaving later parts
        /// unchanged.
        /// </summary>
        private void UpdateThreshold(object sender, NotifyCollectionChangedEventArgs e)
        {
            int i = 0;
            if (Parts != null && Parts.Any())
            {
                double valueStep = 100.0 / Parts.Count;
                foreach (var part in Parts)
                {
                    var rangePart = part as RangeComponentViewModel;
                    if (rangePart == null)
                    {
                        return;
                    }
                    double threshold = Math.Round(valueStep * i++, 1, MidpointRounding.AwayFromZero);

                    rangePart.Model.Threshold = threshold;
                }
            }
        }

        public IconComponentModel Model { get; private set; }

        public ICommand SliderMouseCommand { get; set; }
        public ICommand TogglePreviewCommand { get; set; }
        public ICommand StopPreviewCommand { get; set; }

        public bool IsPreviewing
        {
            get { return _isPreviewing; }

            set
            {
                // The timer follows the new value, so ticks only run while previewing.
                _timer.IsEnabled = value;
                // When not yet previewing and the storyboard is not paused, the slider and visible
                // part are rewound to the first state; a paused storyboard keeps its position, so
                // preview resumes where it stopped.
                if (!_isPreviewing && ( _storyboardManager.State != StoryboardState.Paused ))
                    SetInitialState();
                // Set raises the IsPreviewing change, which _PropertyChanged turns into starting
                // or pausing the storyboard.
                Set(() => IsPreviewing, ref _isPreviewing, value);
            }
        }

        /// <summary>
        /// Counts every part, not only ranges; the slider runs from 0 up to this value.
        /// </summary>
        public int TotalParts
        {
            get { return Parts.Count; }
        }

        /// <summary>
        /// Stops the storyboard and removes the overlay effects before leaving preview, then
        /// rewinds to the first state.
        /// </summary>
        private void StopPreview()
        {
            _storyboardManager.StopStoryboard();
            ResetEffects();
            IsPreviewing = false;
            SetInitialState();
        }

        private void InitializeTimer()
        {
            _timer = new DispatcherTimer()
            {
                Interval = TimeSpan.FromMilliseconds(SliderStepFrequency)
            };
            _timer.Tick += TimerOnTick;
            // Starts disabled, since IsPreviewing is false on a new instance.
            _timer.IsEnabled = IsPreviewing;
        }

        private void InitializeStoryboard()
        {
            // The storyboard begins with no delay and does not reverse, and the manager starts out
            // Stopped; ConfigureStoryboard fills in its children.
            _storyboardManager = new StoryboardManager(
                new Storyboard() { AutoReverse = false, BeginTime = TimeSpan.FromSeconds(0) },
                StoryboardState.Stopped)
            {
                ConfigurationAction = ConfigureStoryboard
            };
        }

        /// <summary>
        /// Grabbing the slider during preview ends the preview and pauses the storyboard at the
        /// slider's time, so 1.3 seeks to 1300 ms. When not previewing, the SliderPosition setter
        /// does the seeking itself.
        /// </summary>
        private void SliderMouseDown()
        {
            if (!IsPreviewing)
            {
                return;
            }
            IsPreviewing = false;
            _storyboardManager.PauseStoryboard();
            _storyboardManager.SeekStoryboard(SliderPosition * StateDuration);
        }

        private void TogglePreview()
        {
            IsPreviewing = !IsPreviewing;
        }

        private void TimerOnTick(object sender, EventArgs eventArgs)
        {
            if (!IsPreviewing)
            {
                return;
            }

            // -1 is left behind after a part is deselected; rewinding here gives the preview a
            // defined start.
            if (VisiblePartIndex == -1 && Parts.Any())
            {
                SetInitialState();
            }

            // Once the whole-number part of the position reaches TotalParts, the preview loops:
            // position and index go back to 0 and the storyboard restarts from its beginning.
            if ((int)SliderPosition == TotalParts)
            {
                SetInitialState();
                _storyboardManager.StopStoryboard();
                _storyboardManager.StartStoryboard();
            }
            else
            {
                // Ten ticks advance one whole part.
                SliderPosition += SliderStepSize;

                if (Math.Abs(SliderPosition % 1) < 0.0001)
                {
                    VisiblePartIndex = (int)SliderPosition;
                }
            }
        }

        private void SetInitialState()
        {
            VisiblePartIndex = 0;
            SliderPosition = 0;
        }

        public override void DeriveAndSetPrettyName()
        {
            PrettyName = "Icon";
        }

        private void _PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Listens to this view model's own notifications: losing selection stops any preview,
            // and each IsPreviewing change starts or pauses the storyboard.
            switch (e.PropertyName)
            {
                case "IsSelected":
                    if (!IsSelected)
                        StopPreview();
                    break;
                case "IsPreviewing":
                    if (IsPreviewing)
                        _storyboardManager.StartStoryboard();
                    else
                        _storyboardManager.PauseStoryboard();
                    break;
            }
        }

        #region Visible Part

        public int VisiblePartIndex
        {
            get { return _visiblePartIndex; }
            set
            {
                // Equal values raise nothing, so bindings only hear real changes.
                if (value == _visiblePartIndex) return;
                _visiblePartIndex = value;
                RaisePropertyChanged("VisiblePartIndex");
            }
        }

        public double SliderPosition
        {
            get { return _sliderPosition; }
            set
            {
                if (value == _sliderPosition) return;
                // Reaching TotalParts wraps to 0; with 3 parts, a value of 3 is stored as 0.
                if (value == TotalParts)
                    value = 0;

                if (!_isPreviewing && _storyboardManager.State == StoryboardState.Stopped && _sliderPosition == 0) /* force the storyboard into a Paused state without IsPreview = True */
                {
                    _storyboardManager.StartStoryboard();
                    _storyboardManager.PauseStoryboard();
                }
                // While not previewing and selected, moving the slider seeks the paused storyboard
                // so the tint matches the position; 0.5 seeks to 500 ms, halfway through the first
                // state.
                if (!_isPreviewing && _storyboardManager.State == StoryboardState.Paused && IsSelected)
                {
                    _storyboardManager.SeekStoryboard(value * StateDuration);
                }
                _sliderPosition = value;
                // The visible part is the whole-number part of the position, so 2.7 shows part 2.
                VisiblePartIndex = (int)value;
                RaisePropertyChanged("SliderPosition");
            }
        }

        /// <summary>
        /// Keeps subscriptions in step with Parts: removed parts and their child parts are
        /// unsubscribed and new ones subscribed, so selecting a part or one of its images moves
        /// VisiblePartIndex.
        /// </summary>
        private void _Parts_UpdateVisiblePartIndex(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (object o in e.OldItems)
                {
                    if (o is ComponentViewModelBase)
                    {
                        ( o as ComponentViewModelBase ).PropertyChanged -= part_PropertyChanged; //listen for IsSelected change on children
                    }
                    if (o is ViewModelWithParts)
                    {
                        foreach (ComponentViewModelBase vm in ( o as ViewModelWithParts ).Parts)
                        {
                            vm.PropertyChanged -= image_PropertyChanged;
                        }
                        ( o as ViewModelWithParts ).Parts.CollectionChanged -= subparts_CollectionChanged; //listen for changes in the images collections
                    }
                }
            }

            if (e.NewItems != null)
            {
                foreach (object o in e.NewItems)
                {
                    if (o is ComponentViewModelBase)
                    {
                        ( o as ComponentViewModelBase ).PropertyChanged += part_PropertyChanged; //listen for IsSelected change on children
                    }
                    if (o is ViewModelWithParts)
                    {
                        ( o as ViewModelWithParts ).Parts.CollectionChanged += subparts_CollectionChanged; //listen for changes in the images collections
                        foreach (ComponentViewModelBase vm in ( o as ViewModelWithParts ).Parts)
                        {
                            vm.PropertyChanged += image_PropertyChanged;
                        }
                    }
                }
            }
        }

        private void part_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected") //this change might affect our preview index 
            {
                ComponentViewModelBase part = sender as ComponentViewModelBase;
                // Selecting shows the part at its index in Parts; deselecting sets -1, so nothing
                // is shown until the next selection or preview tick.
                VisiblePartIndex = part.IsSelected ? Parts.IndexOf(part) : -1;
            }
        }

        /// <summary>
        /// Follows images added to or removed from a part after that part joined this icon.
        /// </summary>
        private void subparts_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (object o in e.OldItems)
                {
                    if (o is ImageComponentViewModel)
                    {
                        ( o as ImageComponentViewModel ).PropertyChanged -= image_PropertyChanged;
                    }
                }
            }

            if (e.NewItems != null)
            {
                foreach (object o in e.NewItems)
                {
                    if (o is ImageComponentViewModel)
                    {
                        ( o as ImageComponentViewModel ).PropertyChanged += image_PropertyChanged;
                    }
                }
            }
        }

        private void image_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected" && sender is ImageComponentViewModel)
            {
                _SetVisiblePartFromImage(sender as ImageComponentViewModel);
            }
        }

        /// <summary>
        /// Maps an image to its range by ID. An image's Model.ID mirrors the IconID of the range
        /// holding it, so the first range with that IconID in the icon two levels up gives the
        /// index. Ranges with IconID -1 are skipped, so an unnumbered range never matches.
        /// </summary>
        private void _SetVisiblePartFromImage(ImageComponentViewModel imageViewModel)
        {
            if (imageViewModel.Parent != null && imageViewModel.Parent is RangeComponentViewModel)
            {
                var iconViewModel = imageViewModel.Parent.Parent as IconComponentViewModel;
                if (iconViewModel != null)
                {
                    for (int i = 0; i < iconViewModel.Parts.Count; i++)
                    {
                        var rangePart = iconViewModel.Parts[i] as RangeComponentViewModel;
                        if (rangePart != null && rangePart.Model.IconID == imageViewModel.Model.ID && rangePart.Model.IconID != -1)
                        {
                            VisiblePartIndex = i;
                            return;
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Runs with IsLocked set for the whole update. Removed ranges lose their number (-1), and
        /// added ones are numbered after the highest ID still held.
        /// </summary>
        private void _Parts_UpdateIconIDs(object sender, NotifyCollectionChangedEventArgs e)
        {
            IsLocked = true;
            if (e.OldItems != null && e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (object o in e.OldItems)
                {
                    var rangePart = o as RangeComponentViewModel;
                    if (rangePart != null)
                    {
                        rangePart.Model.IconID = -1;
                    }
                }
            }

            if (e.NewItems != null && e.Action == NotifyCollectionChangedAction.Add)
            {
                // Ranges are numbered from 1, as speedometers are; new ones go on from the highest
                // ID of the older ranges (the new items are already in Parts), so an ID left by a
                // removed range is not given out twice. Removing ranges does not renumber the
                // ones left.
                int iconID = Parts.OfType<RangeComponentViewModel>().Where(part => !e.NewItems.Contains(part))
                                  .Select(part => part.Model.IconID).DefaultIfEmpty(0).Max() + 1;
                // Example: with ranges numbered 1, 2 and 3, removing 2 and then adding two ranges
                // gives the new ones 4 and 5, leaving 1, 3, 4 and 5.
                foreach (object o in e.NewItems)
                {
                    var rangePart = o as RangeComponentViewModel;
                    if (rangePart != null)
                    {
                        // Each assignment raises the range's IconID change, which renames it and
                        // passes the ID on to its images.
                        rangePart.Model.IconID = iconID++;
                    }
                }
            }
            IsLocked = false;
        }

        /// <summary>
        /// Only changes that add or remove ranges rebuild the animations. Every range then gets a
        /// fresh animation, numbered by its position among the ranges only.
        /// </summary>
        private void UpdateStateImageAnimations(object sender, NotifyCollectionChangedEventArgs e)
        {
            bool rangesAdded = e.NewItems != null && e.NewItems.OfType<RangeComponentViewModel>().Any();
            bool rangesRemoved = e.OldItems != null && e.OldItems.OfType<RangeComponentViewModel>().Any();
            if (!rangesAdded && !rangesRemoved)
            {
                return;
            }

            RangeComponentViewModel[] rangeParts = Parts.OfType<RangeComponentViewModel>().ToArray();
            int stateAmount = rangeParts.Length;
            for (int state = 0; state < stateAmount; state++)
            {
                Color fromColor, toColor;
                DetermineColors(stateAmount, state, out fromColor, out toColor);
                // State n runs from n × 1000 ms for 1000 ms, so with 3 ranges the animations cover
                // 0–1000, 1000–2000 and 2000–3000 ms on the shared timeline.
                rangeParts[state].ImageColorAnimation = new ColorAnimation()
                {
                    BeginTime = TimeSpan.FromMilliseconds(state * StateDuration),
                    Duration = TimeSpan.FromMilliseconds(StateDuration),
                    AutoReverse = false,
                    From = fromColor,
                    To = toColor
                };
            }
        }

        /// <summary>
        /// Called by the StoryboardManager through ConfigurationAction, it rebuilds the storyboard
        /// from scratch. For every image view marked for color in each range, it clones the range's
        /// animation, gives the image a new ColorOverlayEffect and animates that effect's
        /// ColorFilter. It expects each range's ImageColorAnimation to have been built by
        /// UpdateStateImageAnimations already.
        /// </summary>
        private void ConfigureStoryboard(Storyboard storyboard)
        {
            storyboard.Stop();
            storyboard.Children.Clear();
            foreach (var rangePart in Parts.OfType<RangeComponentViewModel>())
            {
                var imageModels = rangePart.GetImageModels();
                foreach (Image imageView in imageModels.Where(x => x.Model.Color).Select(x => x.View))
                {
                    // Each image gets its own clone because a storyboard timeline holds a single
                    // target.
                    ColorAnimation animation = rangePart.ImageColorAnimation.Clone();
                    imageView.Effect = new ColorOverlayEffect();
                    Storyboard.SetTarget(animation, imageView);
                    Storyboard.SetTargetProperty(animation, new PropertyPath("Effect.ColorFilter"));
                    storyboard.Children.Add(animation);
                }
            }
        }

        private void DetermineColors(int stateAmount, int currentState, out Color fromColor, out Color toColor)
        {
            // States count from 0, so the valid values are 0 to stateAmount - 1.
            if (currentState >= stateAmount)
            {
                throw new ArgumentOutOfRangeException("currentState", "currentState must be less than stateAmount");
            }

            // The first half of the states ramp red to yellow, and the rest go from yellow towards
            // green. With 4 states, halfStates is 2 and the step is 127.5, so state 0 goes from
            // (255,0,0) to (255,128,0). With 1 state, halfStates is 0 and only the second half is
            // used.
            int halfStates = stateAmount / 2;
            double redGreenStep = 255.0 / halfStates;
            if (currentState < halfStates)
            {
                fromColor = Color.FromRgb(255, (byte)Math.Round(currentState * redGreenStep), 0);
                toColor = Color.FromRgb(255, (byte)Math.Round((currentState + 1) * redGreenStep), 0);
                return;
            }

            // Across the second half's own states red drops to 0 and green by at most 127, so the
            // last state ends near (0,128,0) instead of pure black.
            double greenStep = 127.0 / (stateAmount - halfStates);
            double redStep = 255.0 / (stateAmount - halfStates);
            // With 4 states, state 2 starts at (255,255,0), where the first half's last state
            // ended, and goes to (128,192,0); state 3 ends at (0,128,0). Math.Round rounds 127.5
            // and 191.5 to the even 128 and 192.
            fromColor = Color.FromRgb(
                (byte)Math.Round(255.0 - (currentState - halfStates) * redStep),
                (byte)Math.Round(255.0 - (currentState - halfStates) * greenStep),
                0);
            toColor = Color.FromRgb(
                (byte)Math.Round(255.0 - (currentState + 1 - halfStates) * redStep),
                (byte)Math.Round(255.0 - (currentState + 1 - halfStates) * greenStep),
                0);
        }

        /// <summary>
        /// Removes the overlays from the same images ConfigureStoryboard tinted, picked by the same
        /// Color flag on their models.
        /// </summary>
        private void ResetEffects()
        {
            foreach (var rangePart in Parts.OfType<RangeComponentViewModel>())
            {
                var imageModels = rangePart.GetImageModels();
                foreach (Image imageView in imageModels.Where(x => x.Model.Color).Select(x => x.View))
                {
                    imageView.Effect = null;
                }
            }
        }
    }
}
