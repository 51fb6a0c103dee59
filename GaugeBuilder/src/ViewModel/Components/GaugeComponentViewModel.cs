using Core.Service;
using Core.Utils;
using GaugeBuilder.Model;
using GaugeBuilder.Model.Components;
using GaugeBuilder.Model.Message;
using GaugeBuilder.ViewModel.DragDrop;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Specialized;
using System.Windows;

namespace GaugeBuilder.ViewModel.Components
{
    /// <summary>
    /// Top-level design view model. It tracks unique parts, numbers speedometers and grows its
    /// bounds to fit added parts.
    /// </summary>
    public class GaugeComponentViewModel : ViewModelWithParts, IHaveWorkingDir
    {
        public GaugeComponentViewModel(GaugeComponentModel model)
        {
            Model = model;
            Model.PropertyChanged += _ModelPropertyChanged;
            // o/c<parts> responds to Parts.CollectionChanged
            Parts.CollectionChanged += _Parts_UpdateNewUniquePartAllowed;
            // The two handlers run in subscription order on each change of the direct Parts.
            Parts.CollectionChanged += _Parts_UpdateSpeedometerIDs;
            // messages
            Messenger.Default.Register<PartAddedMessage>(this, PartAddedMessageReceived);
            // Bounds changes arrive through the messenger rather than direct calls, so any
            // registered gauge expands.
            Messenger.Default.Register<BoundsIncreasedMessage>(this, BoundsIncreasedMessageReceived);
        }

        #region construction/destruction

        ~GaugeComponentViewModel()
        {
            Model.PropertyChanged -= _ModelPropertyChanged;
            Parts.CollectionChanged -= _Parts_UpdateNewUniquePartAllowed;
            Parts.CollectionChanged -= _Parts_UpdateSpeedometerIDs;
            // messages
            Messenger.Default.Unregister<PartAddedMessage>(this, PartAddedMessageReceived);
            Messenger.Default.Unregister<BoundsIncreasedMessage>(this, BoundsIncreasedMessageReceived);

        }

        protected override void Dispose(bool disposing)
        {
            // handle managed
            if (disposing)
            {
                // WorkingDir is disposed only once; it is set to null so a second Dispose does
                // nothing.
                if (WorkingDir != null)
                {
                    WorkingDir.Dispose();
                    WorkingDir = null;
                }
                // messenger
                Messenger.Default.Unregister<BoundsIncreasedMessage>(this, BoundsIncreasedMessageReceived);
                Messenger.Default.Unregister<PartAddedMessage>(this, PartAddedMessageReceived);
                Parts.CollectionChanged -= _Parts_UpdateSpeedometerIDs;
                Parts.CollectionChanged -= _Parts_UpdateNewUniquePartAllowed;
                Model.PropertyChanged -= _ModelPropertyChanged;
            }
            // The base Dispose also removes the IsExpandable handler.
            base.Dispose(disposing);
        }

        #endregion
        public bool IsOnRestoration { get; set; }

        public bool AllowNewUniquePart
        {
            get { return _allowNewUniquePart; }
            set
            {
                if (_allowNewUniquePart == value)
                {
                    return;
                }
                _allowNewUniquePart = value;
                RaisePropertyChanged("AllowNewUniquePart");
            }
        }

        #region ////////////////////////PROPERTIES

        public GaugeComponentModel Model { get; private set; }

        public Thickness MarginBounds
        {
            get
            {
                if (Model != null) return Model.MarginBounds;
                return new Thickness(0, 0, 0, 0);
            }
        }

        private bool _allowNewUniquePart = true;

        public WorkingDir _workingDir;
        
        public WorkingDir WorkingDir
        {
            get { return _workingDir; }
            set
            {
                if (_workingDir == value)
                {
                    return;
                }
                _workingDir = value;
            }
        }

        #endregion

        #region ////////////////////////SINGLETONS

        public static GaugeComponentViewModel GetGaugeViewModel()
        {
            MainWindowViewModel mainWindowViewModel = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            if (mainWindowViewModel != null)
            {
                return mainWindowViewModel.GaugeViewModel as GaugeComponentViewModel;
            }
            return null;
        }

        #endregion

        // hook for oc<parts> collection changed
        private void _Parts_UpdateNewUniquePartAllowed(object sender, NotifyCollectionChangedEventArgs e)
        {
            // update allowance flag, we have to look at descendants
            AllowNewUniquePart = !DropTargetAdvisorBase.DescendantsContainUniquePart(this);
        }

        // hook for oc<parts> changed
        private void _Parts_UpdateSpeedometerIDs(object sender, NotifyCollectionChangedEventArgs e)
        {
            // IsLocked is set while IDs are renumbered and cleared afterwards.
            IsLocked = true;
            // handle old items - if action is remove, speedometers will be set to -1 id
            if (e.OldItems != null && e.Action == NotifyCollectionChangedAction.Remove)
            {
                // reset id to -1 for speedometers removed
                foreach (object o in e.OldItems)
                {
                    SpeedometerComponentViewModel speedometer = o as SpeedometerComponentViewModel;
                    // A removed speedometer gets ID -1. The remaining IDs are not renumbered, so
                    // gaps can stay.
                    if (speedometer != null) speedometer.Model.ID = -1;
                }
            }
            // if new itmes available and action is add, number them after the older speedometers
            if (e.NewItems != null && e.Action == NotifyCollectionChangedAction.Add)
            {
                // New IDs go on from the highest ID of the older speedometers (the new items are
                // already in Parts, as CollectionChanged fires after the add). Example: with
                // speedometers 1 and 3 present and one added, the new one gets ID 4; the first
                // speedometer gets ID 1.
                int id = 0;
                foreach (ComponentViewModelBase view in Parts)
                {
                    if (view is SpeedometerComponentViewModel && !e.NewItems.Contains(view))
                        id = Math.Max(id, ((SpeedometerComponentViewModel)view).Model.ID);
                }
                // update new models with id
                int tempID = id + 1;
                foreach (object o in e.NewItems)
                {
                    SpeedometerComponentViewModel speedometer = o as SpeedometerComponentViewModel;
                    if (speedometer != null) speedometer.Model.ID = tempID++;
                }
            }
            IsLocked = false;
        }

        // expands design to accomodate the part added if neccessary
        // and user wishes to expand design.
        private void PartAddedMessageReceived(PartAddedMessage message)
        {
            // Only the part's combined size is compared, placed at the origin, and not its current
            // position.
            ComponentViewModelBase viewModel = message.Content;
            // if null, skip
            if (viewModel != null)
            {
                // get bounds of all descendants of this part
                Rect boundsOfAllDescendants = new Rect(ViewModelWithParts.GetCombinedSizeOffAllDescendants(message.Content));
                // if gauge does not contain this part, prompt for size increase permission
                if (!Model.GetBounds().Contains(boundsOfAllDescendants) && PromptForExpansionAllowed(message.Content))
                {
                    // move to 0, 0
                    ViewModelWithBounds.MoveTo(viewModel, new Point(0, 0));
                    // send message
                    Messenger.Default.Send(new BoundsIncreasedMessage(boundsOfAllDescendants));
                }
            }
        }

        private void BoundsIncreasedMessageReceived(BoundsIncreasedMessage message)
        {
            Model.ExpandBoundsToContain(message.Content);
        }

        // return true if should increase design to contain part
        private bool PromptForExpansionAllowed(ComponentViewModelBase partAdded)
        {
            string title ="Increase size of " + Model.Title + "?";
            // PrettyName must be non-null, or ToLowerInvariant throws.
            string message ="" + Model.Title + " is smaller than this " + partAdded.PrettyName.ToLowerInvariant() +
                            ".\n\nIncrease gauge size enough to contain the " + partAdded.PrettyName.ToLowerInvariant() +
                            "?";
            // OK is the consent.
            return ServiceLocator.UIService.ShowDialog(title, message, DialogButton.OkCancel, DialogIcon.Question) == DialogResult.OK;
        }

        // hook for model property changed
        private void _ModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            GaugeComponentModel model = sender as GaugeComponentModel;
            if (model != null)
            {
                switch (e.PropertyName)
                {
                    case "Title":
                        // update pretty name
                        DeriveAndSetPrettyName();
                        break;
                    case "MarginBoundsLeft":
                    case "MarginBoundsTop":
                    case "MarginBoundsRight":
                    case "MarginBoundsBottom":
                        // MarginBounds is built from the four margins
                        RaisePropertyChanged("MarginBounds");
                        break;
                }
            }
        }

        /// <summary>
        /// The gauge is the root of the design and cannot be deleted.
        /// </summary>
        protected override bool CanExecuteDeleteCommand()
        {
            return false;
        }

        public override void DeriveAndSetPrettyName()
        {
            PrettyName = Model.Title;
        }

    }
}
