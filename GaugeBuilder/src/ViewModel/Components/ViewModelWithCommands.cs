/*
 * Base view model for editor components. It exposes selection, lock, visibility and expansion
 * state as bindable properties, along with relay commands that toggle them. The constructor wires
 * each command to a private or overridable handler. Deletion goes through an undoable command
 * recorded in the shared CommandAdvisor, and selection scrolls the layers list so the selected
 * item comes into view. Subclasses supply the reposition behaviour.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GaugeBuilder.Helpers;
using System;
using System.Windows;
using System.Windows.Input;
using GaugeBuilder.ViewModel.Command;

namespace GaugeBuilder.ViewModel.Components
{
    public abstract class ViewModelWithCommands : ViewModelBase
    {
        public ViewModelWithCommands()
        {
            // Each CanExecute lambda ignores its argument, and only RepositionCommand passes its
            // parameter to the handler. SelectCommand has no CanExecute, so it is always enabled.
            DeleteCommand = new RelayCommand<object>(e => DoExecuteDeleteCommand(), e => CanExecuteDeleteCommand());
            LockCommand = new RelayCommand<MouseButtonEventArgs>(e => DoExecuteLockCommand(), e => CanExecuteLockCommand());
            HideInUICommand = new RelayCommand<MouseButtonEventArgs>(e => DoExecuteHideInUICommand(), e => CanExecuteHideInUICommand());
            ExpandInUICommand = new RelayCommand<MouseButtonEventArgs>(e => DoExecuteExpandInUICommand(), e => CanExecuteExpandInUICommand());
            RepositionCommand = new RelayCommand<KeyBinding>(e => DoExecuteRepositionCommand(e), e => CanExecutRepositionCommand());
            SelectCommand = new RelayCommand<EventArgs>(e => ExecuteSelectCommand(e));
        }

        #region IsSelected Property

        bool _isSelected = false;

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // The equality check stops bindings from being notified when the value is set to
                // what it already holds; the other flag setters do the same, except IsExpandable.
                if (_isSelected == value)
                    return;

                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        #endregion

        #region IsLocked Property

        bool _isLocked = false;

        public bool IsLocked
        {
            get
            {
                return _isLocked;
            }
            set
            {
                if (_isLocked == value)
                    return;

                _isLocked = value;
                RaisePropertyChanged("IsLocked");
            }
        }

        /// <summary>
        /// Gets the LockCommand.
        /// </summary>
        public RelayCommand<MouseButtonEventArgs> LockCommand { get; protected set; }

        #endregion

        #region IsVisible Property

        /// <summary>
        /// Components start visible; HideInUICommand flips this flag each time it runs.
        /// </summary>
        bool _isVisible = true;
        public bool IsVisibleInUI
        {
            get
            {
                return _isVisible;
            }
            set
            {
                if (_isVisible == value)
                    return;

                _isVisible = value;
                RaisePropertyChanged("IsVisibleInUI");
            }
        }

        bool _isRotateImageVisible = false;
        public bool IsRotateImageVisible
        {
            get
            {
                return _isRotateImageVisible;
            }
            set
            {
                if (_isRotateImageVisible == value)
                    return;

                _isRotateImageVisible = value;
                RaisePropertyChanged("IsRotateImageVisible");
            }
        }

        /// <summary>
        /// Gets the HideInUICommand.
        /// </summary>
        public RelayCommand<MouseButtonEventArgs> HideInUICommand { get; protected set; }

        #endregion

        #region IsExpanded Property

        bool _isExpanded = true;

        public bool IsExpandedInUI
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (_isExpanded == value)
                    return;
                _isExpanded = value;
                RaisePropertyChanged("IsExpandedInUI");
            }
        }

        /// <summary>
        /// Gets the ExpandInUICommand.
        /// </summary>
        public RelayCommand<MouseButtonEventArgs> ExpandInUICommand { get; protected set; }

        bool _isExpandable = false;
        public bool IsExpandable
        {
            get
            {
                return _isExpandable;
            }
            set
            {
                // Unlike the other setters, this one raises a change notification on every
                // assignment, even when the value is unchanged.
                _isExpandable = value;
                RaisePropertyChanged("IsExpandable");
            }
        }

        #endregion

        #region DeleteCommand Property

        public RelayCommand<object> DeleteCommand { get; protected set; }

        #endregion

        /// <summary>
        /// Reflects CanExecuteDeleteCommand, so a subclass that overrides that method changes both
        /// this property and whether DeleteCommand can run.
        /// </summary>
        public bool IsDeleteable
        {
            get
            {
                return CanExecuteDeleteCommand();
            }
        }

        #region RepositionCommand Property
        public RelayCommand<KeyBinding> RepositionCommand { get; protected set; }

        #endregion

        #region SelectCommand Property

        public RelayCommand<EventArgs> SelectCommand { get; protected set; }
        #endregion

        /// <summary>
        /// Select and Deselect set IsSelected directly and raise the same change notification as a
        /// binding would.
        /// </summary>
        public void Deselect()
        {
            IsSelected = false;
        }

        public void Select()
        {
            IsSelected = true;
        }

        #region Command Methods

        private bool CanExecuteLockCommand()
        {
            return true;
        }
        private void DoExecuteLockCommand()
        {
            IsLocked = !IsLocked;
        }

        private bool CanExecuteHideInUICommand()
        {
            return true;
        }
        private void DoExecuteHideInUICommand()
        {
            IsVisibleInUI = !IsVisibleInUI;
        }

        /// <summary>
        /// Expansion can be toggled only while IsExpandable is true.
        /// </summary>
        private bool CanExecuteExpandInUICommand()
        {
            return _isExpandable;
        }

        private void DoExecuteExpandInUICommand()
        {
            IsExpandedInUI = !IsExpandedInUI;
        }

        #endregion

        /// <summary>
        /// Subclasses decide when and how the component is repositioned from the key binding that
        /// RepositionCommand passes in.
        /// </summary>
        protected abstract bool CanExecutRepositionCommand();

        protected abstract void DoExecuteRepositionCommand(KeyBinding e);

        protected virtual bool CanExecuteDeleteCommand()
        {
            return true;
        }

        protected void DoExecuteDeleteCommand()
        {
            // The command is added to the history and then run. Its Do removes this component from
            // its parent's parts, and undoing it from the history puts the component back.
            DeleteViewModelWithParentCommand delCommand = new DeleteViewModelWithParentCommand(this);
            // Add clears the redo history and enables undo.
            CommandAdvisor.Default.Add(delCommand);
            delCommand.Do();
        }

        protected void ExecuteSelectCommand(object e)
        {
            var item = VisualHelper.SelectedLayersItem;
            var scrollViewer = VisualHelper.LayersScrollViewer;
            if (scrollViewer == null)
                return;
            // When no layer item is selected, the list scrolls to the end instead.
            if (item == null)
            {
                scrollViewer.ScrollToBottom();
                return;
            }
            // Scrolling to the top and forcing layout first makes the item's position relative to
            // the scroll viewer equal to its offset within the content. For example, an item 240
            // pixels below the content top transforms to Y = 240, and that becomes the new
            // vertical offset.
            scrollViewer.ScrollToVerticalOffset(0);
            scrollViewer.UpdateLayout();
            var bounds = item.TransformToAncestor(scrollViewer).Transform(new Point(0, 0));
            scrollViewer.ScrollToVerticalOffset(bounds.Y);
        }
    }
}
