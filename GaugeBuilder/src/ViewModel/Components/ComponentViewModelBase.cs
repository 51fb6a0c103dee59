/*
 * Gives every component view model a parent link, a display name that is derived lazily,
 * reordering among its parent's parts, cloning and keyboard repositioning. Reordering works
 * through the parent's Parts collection: the Can methods guard the first and last positions, and
 * the Change methods find this item's index and move it by one. Cloning reads the concrete type's
 * public Model property through reflection and builds a fresh view model of the same type around a
 * copy of that model. Arrow-key nudges pass through CommandAdvisor before they run.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

using GaugeBuilder.Model.Components;
using GaugeBuilder.ViewModel.Command;

namespace GaugeBuilder.ViewModel.Components
{
    /// <summary>
    /// The base class of all view models that correspond to a widget model.
    /// </summary>
	public abstract class ComponentViewModelBase : ViewModelWithCommands, IDisposable
	{
        #region Public properties

        private ComponentViewModelBase _parent;
        /// <summary>
        /// The setter returns early for the same reference, so reassigning the current parent
        /// raises no change notification.
        /// </summary>
        public virtual ComponentViewModelBase Parent
        {
            get { return _parent; }

            set
            {
                if (value == _parent) return;

                Set(ref _parent, value, false, "Parent");
            }
        }

        private string _prettyName;
        /// <summary>
        /// The first read while the name is null calls DeriveAndSetPrettyName, which derived
        /// classes implement and which should set the name. Setting null makes the next read derive
        /// it again.
        /// </summary>
        public string PrettyName { get {
                if (_prettyName == null)
                    DeriveAndSetPrettyName();
                return _prettyName;
            } set
            {
                if (_prettyName == value) return;

                _prettyName = value;

                RaisePropertyChanged("PrettyName");
            }
        }

        #endregion


        public abstract void DeriveAndSetPrettyName();

        #region Public methods

        public bool CanChangeOrderToUp()
        {
            // This returns false only when this item is at index 0 of a ViewModelWithParts parent.
            // With no parent, or a parent of another type, the null-conditional yields null, so
            // the result is true, and ChangeOrderToUp then stops at its own null check.
            if ((Parent as ViewModelWithParts)?.Parts[0] == this) return false;

            return true;
        }

        public bool CanChangeOrderToDown()
        {
            // This mirrors the check above for the last index, Count - 1.
            if ((Parent as ViewModelWithParts)?.Parts[(Parent as ViewModelWithParts).Parts.Count - 1] == this) return false;

            return true;
        }

        public void ChangeOrderToUp()
        {
            if (!CanChangeOrderToUp()) return;

            var parentAsViewModelWithParts = Parent as ViewModelWithParts;
            if (parentAsViewModelWithParts == null) return;

            int i;
            // The loop is a linear search for this item's index. An item at index 2 moves to index
            // 1 and its old neighbour shifts down to 2.
            for (i = 0; i < parentAsViewModelWithParts.Parts.Count; ++i)
                if (parentAsViewModelWithParts.Parts[i] == this)
                    break;

            parentAsViewModelWithParts.Parts.Move(i, i - 1);
        }

        public void ChangeOrderToDown()
        {
            if (!CanChangeOrderToDown()) return;

            var parentAsViewModelWithParts = Parent as ViewModelWithParts;
            if (parentAsViewModelWithParts == null) return;

            int i;
            for (i = 0; i < parentAsViewModelWithParts.Parts.Count; ++i)
                if (parentAsViewModelWithParts.Parts[i] == this)
                    break;

            parentAsViewModelWithParts.Parts.Move(i, i + 1);
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// This returns the element's DataContext when it is a T. Otherwise it returns default(T),
        /// which is null for reference types.
        /// </summary>
        public static T GetViewModelFromElement<T>(object Element)
        {
            if (Element is FrameworkElement)
            {
                var dataContext = (Element as FrameworkElement).DataContext;
                if (dataContext is T)
                {
                    return (T)dataContext;
                }
            }

            return default(T);
        }

        /// <summary>
        /// The walk is recursive and depth-first, and a parent comes before its parts. The exact
        /// type comparison leaves out instances of subclasses of T.
        /// </summary>
        public static List<T> GetViewModelsOfType<T>(object viewModel)
        {
            var list = new List<T>();
            if (viewModel != null)
            {
                if (typeof(T) == viewModel.GetType()) list.Add((T)viewModel);

                if (viewModel is ViewModelWithParts)
                    foreach (ComponentViewModelBase item in (viewModel as ViewModelWithParts).Parts)
                        list.AddRange(GetViewModelsOfType<T>(item));
            }

            return list;
        }

        #endregion


        #region Clone

        /// <summary>
        /// A model that is not ICloneable is passed uncloned, so the clone shares it. The concrete
        /// type needs a constructor that takes the model. A null model returns null.
        /// </summary>
        public object Clone()
        {
            try
            {
                var viewModelType = GetType();
                var property = viewModelType.GetProperty("Model");
                var model = property.GetValue(this, null);

                if (model != null)
                {
                    if (model is ICloneable)
                        model = (model as ICloneable).Clone();

                    var clonedViewModel = Activator.CreateInstance(viewModelType, new object[] { model });
                    // Assign runs after construction, with this as the first argument and the new
                    // view model as the second.
                    ComponentModelBase.Assign(this, clonedViewModel);

                    return clonedViewModel;
                }

            } catch (Exception e)
            {
                throw e;
            }

            return null;
        }

        #endregion

        protected override bool CanExecutRepositionCommand()
        {
            // Nudging is refused while the component is locked.
            return !IsLocked;
        }

        protected override void DoExecuteRepositionCommand(KeyBinding e)
        {
            var rc = new NudgeViewModelWithBoundsCommand(this, e.Key);
            // The command is handed to CommandAdvisor.Default before Do runs.
            CommandAdvisor.Default.Add(rc);

            rc.Do();
        }


        #region IDisposable

        public void Dispose()
        {
            // Dispose(true) here and Dispose(false) from the finalizer follow the standard dispose
            // pattern. Derived classes release resources by overriding Dispose(bool).
            Dispose(true);
            GC.Collect();                       // This is important! WeakReferences do not work if GC calls are delayed
            GC.SuppressFinalize(this);          // Because the object is already disposed, no need to call finalizer (so we can remove it from F-reachable queue)
        }

        ~ComponentViewModelBase()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion
    }
}
