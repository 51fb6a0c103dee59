using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Core.Command;
using GaugeBuilder.Model.Components;
using GaugeBuilder.ViewModel.Command;


namespace GaugeBuilder.ViewModel.Components
{
    /// <summary>
    /// Base for view models that hold child parts. Parts are re-parented through AddPart so a part
    /// sits in only one parent's collection at a time.
    /// </summary>
    public abstract class ViewModelWithParts:ComponentViewModelBase
    {
        private ObservableCollection<ComponentViewModelBase> _parts;

        #region construction/destruction

        /// <summary>
        ///  Does not imply it can have parts, this is for inheriting classes.
        /// </summary>
        public ViewModelWithParts()
        {
            // require notification of changes to oc<parts>
            Parts.CollectionChanged += Parts_CollectionChanged;
        }

        ~ViewModelWithParts()
        {
            Parts.CollectionChanged -= Parts_CollectionChanged;
        }

        #endregion

        #region////////////////////////PROPERTIES

        /// <summary>
        /// Created lazily on first read, so the constructor can subscribe to CollectionChanged
        /// before anything is assigned. Assigning a new collection moves the handler to it and
        /// raises "Parts".
        /// </summary>
        public ObservableCollection<ComponentViewModelBase> Parts
        {
            get
            {
                if (_parts == null) {
                    _parts = new ObservableCollection<ComponentViewModelBase>();
                }
                return _parts; 
            }
            set
            {
                if (_parts == value)
                {
                    return;
                }
                Parts.CollectionChanged -= Parts_CollectionChanged;
                _parts = value;
                Parts.CollectionChanged += Parts_CollectionChanged;
                RaisePropertyChanged("Parts");
            }
        }

        public bool HasParts { get { return Parts.Count > 0; } }

        #endregion

        #region destruction / cleanup

        protected override void Dispose(bool disposing) {
            // handle managed
            if (disposing) {
                Parts.CollectionChanged -= Parts_CollectionChanged;
            }
        }

        #endregion

        // hook for oc<parts> CollectionChanged 
        private void Parts_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // not expandable if parts empty
            IsExpandable = Parts.Count > 0;
        }

        // add part to parts.
        public void AddPart(ComponentViewModelBase part)
        {
            // remove from old parent
            if (part.Parent is ViewModelWithParts)
            {
                (part.Parent as ViewModelWithParts).RemovePart(part);
            }
            // Parent is set before the add so that CollectionChanged handlers already see the new
            // parent.
            part.Parent = this;
            Parts.Add(part);
        }

        // remove part from parts.
        public void RemovePart(ComponentViewModelBase part)
        {
            // Null and parts not held here are ignored, so AddPart can call this on any old
            // parent. The part's Parent is not cleared here.
            if (part == null) return;
            if (Parts.Contains(part))
            {
                Parts.Remove(part);
            }
        }

        // try to add the part to the same parent as sibling, will fail if sibling parent
        // not ViewModelWithParts
        internal static void AddToSibling(ComponentViewModelBase part, ComponentViewModelBase sibling)
        {
            if (sibling.Parent is ViewModelWithParts)
            {
                (sibling.Parent as ViewModelWithParts).AddPart(part);
            }
        }

        // move only if same parent and not the same part
        internal static void MoveIfSameParent(ComponentViewModelBase part, ComponentViewModelBase otherPart)
        {
            // save some time
            if (part == null || !(part.Parent is ViewModelWithParts)) return;
            // Both parts must share the parent and differ; otherwise the index arithmetic below
            // would act on unrelated positions.
            if (otherPart == null || otherPart.Parent != part.Parent || part == otherPart) return;

            ViewModelWithParts parentViewModel = part.Parent as ViewModelWithParts;
            // Example with [A,B,C,D], part A (0) and other C (2): Move(0,2) gives [B,C,A,D], then
            // Move(1,0) gives [C,B,A,D], so the two parts trade places. Going downward, part D (3)
            // and other B (1): Move(3,1) gives [A,D,B,C], then Move(2,3) gives [A,D,C,B].
            int partIndex = parentViewModel.Parts.IndexOf(part);
            int otherIndex = parentViewModel.Parts.IndexOf(otherPart);
            // move part to lhs of lower other
            parentViewModel.Parts.Move(partIndex, otherIndex);
            // if lower, move right next to otherIndex
            if(partIndex < otherIndex) parentViewModel.Parts.Move(otherIndex - 1, partIndex);
            // if greater, move left next to otherIndex
            else parentViewModel.Parts.Move(otherIndex + 1, partIndex);
        }

        // returns a size object containing the maximum width and height off all 
        // descendants including viewModel's own size.
        internal static Size GetCombinedSizeOffAllDescendants(ComponentViewModelBase viewModel)
        {
            // A null view model yields 0 x 0, which leaves the parent's maximum unchanged.
            Size combinedSize = new Size(0, 0);
            if (viewModel == null) return combinedSize;
            Rect bounds = ViewModelWithBounds.GetBoundsFrom(viewModel);
            combinedSize = new Size(bounds.Width, bounds.Height);
            // Only width and height are combined; positions are ignored, so the result is the
            // largest part's extent, not a union of rectangles.
            if (viewModel is ViewModelWithParts) {
                Size size;
                foreach (ComponentViewModelBase view in (viewModel as ViewModelWithParts).Parts) {
                    size = ViewModelWithParts.GetCombinedSizeOffAllDescendants(view);
                    if (combinedSize.Width < size.Width) combinedSize.Width = size.Width;
                    if (combinedSize.Height < size.Height) combinedSize.Height = size.Height; 
                }
            }
            return combinedSize;
        }

        protected override bool CanExecutRepositionCommand()
        {
            return !IsLocked;
        }

        protected override void DoExecuteRepositionCommand(KeyBinding e)
        {
            // The nudges of all movable parts are grouped into one composite, registered with
            // CommandAdvisor and then run, so the whole move can be handled as a single step.
            CompositeCommand command = new CompositeCommand();
            foreach (ComponentViewModelBase view in Parts)
            {
                // Parts whose RepositionCommand refuses the key, such as locked ones, are left out
                // of the group.
                if(view.RepositionCommand.CanExecute(e))
                {
                    command.Add(new NudgeViewModelWithBoundsCommand(view, e.Key));
                }
            }
            CommandAdvisor.Default.Add(command);
            command.Do();
        }
    }

    // operates on the Model property of the view model, operates on private bounds rectangle of 
    // the view models model. If view model does not have a Model property named "Model" and not
    // type ComponentModelWithBounds, then methods do not operate.
    public static class ViewModelWithBounds
    {
        /// <summary>
        /// Reads the public "Model" property by reflection. If the property is missing, GetProperty
        /// returns null and the call throws. A model that is not ComponentModelWithBounds gives an
        /// empty rect.
        /// </summary>
        public static Rect GetBoundsFrom(object source)
        {
            ComponentModelWithBounds model = source.GetType().GetProperty("Model").GetValue(source, null) as ComponentModelWithBounds;
            if (model != null) return model.GetBounds();
            return new Rect(0, 0, 0, 0);

        }

        public static void SetBoundsOn(object target, Rect rect)
        {
            ComponentModelWithBounds model = target.GetType().GetProperty("Model").GetValue(target, null) as ComponentModelWithBounds;
            if (model != null) model.SetBounds(rect);

        }

        /// <summary>
        /// Bounds only grow. Example: (0,0,100,100) united with (50,50,100,100) gives
        /// (0,0,150,150).
        /// </summary>
        public static void ExpandBoundsOnToContain(object target, Rect rect)
        {
            // get bounds
            Rect bounds = ViewModelWithBounds.GetBoundsFrom(target);
            // union with passed bounds
            bounds.Union(rect);
            // set new bounds
            ViewModelWithBounds.SetBoundsOn(target, bounds);
        }

        public static void MoveTo(object target, Point location)
        {
            ComponentModelWithBounds model = target.GetType().GetProperty("Model").GetValue(target, null) as ComponentModelWithBounds;
            if (model != null) {
                // Coordinates are clamped at 0 and truncated to int, so a part cannot be placed
                // left of or above the origin.
                model.BoundsLeft = location.X < 0 ? 0 : (int)location.X;
                model.BoundsTop = location.Y < 0 ? 0 : (int)location.Y;
            }
            // After every move, a speedometer's first part, if it is an image, is re-centred in
            // the gauge.
            if (target is SpeedometerComponentViewModel) {
                PlaceSpeedometerNeedleImageToCenterOfWorkspace(target);
            }
        }

        private static void PlaceSpeedometerNeedleImageToCenterOfWorkspace(object target){
            SpeedometerComponentViewModel speedometer = target as SpeedometerComponentViewModel;
            if (speedometer != null && speedometer.Parts.Any()) {
                ImageComponentViewModel image = speedometer.Parts.First() as ImageComponentViewModel;
                if (image != null) {
                    GaugeComponentViewModel gauge = MainWindow.MainWindowViewModel.GaugeViewModel as GaugeComponentViewModel;
                    if (gauge != null){
                        // Example: gauge width 400 and image width 100 give left = 150. This is
                        // integer division, so odd differences round toward zero.
                        image.Model.BoundsLeft = (gauge.Model.BoundsWidth - image.Model.BoundsWidth) / 2;
                        image.Model.BoundsTop = (gauge.Model.BoundsHeight - image.Model.BoundsHeight) / 2;
                    }
                }
            }
        }

        /// <summary>
        /// Keys other than the arrows give a zero vector, so the part is moved to where it already
        /// is. The default step is 10 units per key press.
        /// </summary>
        public static void Nudge(ComponentViewModelBase target, Key key, int multiplyBy = 10)
        {
             ComponentModelWithBounds model = target.GetType().GetProperty("Model").GetValue(target, null) as ComponentModelWithBounds;
             if (model != null) {
                 Vector movement = new Vector(0, 0);
                 if(key == Key.Up) movement.Y -= 1;
                 else if(key == Key.Down) movement.Y += 1;
                 else if(key == Key.Left) movement.X -= 1;
                 else if(key == Key.Right) movement.X += 1;
                 movement.X *= multiplyBy;
                 movement.Y *= multiplyBy;
                 MoveTo(target, new Point(model.BoundsLeft + (int)movement.X, model.BoundsTop + (int)movement.Y));
             }
        }
    }
}
