/*
 * Undoable removal of a component view model from its parent's part list. Do announces the
 * deletion through the messenger, remembers where the part sat and removes it. Undo puts the part
 * back at that position. The IsDone and IsUndone flags turn a second Do or Undo into a no-op
 * unless the opposite call comes in between.
 */
using GaugeBuilder.Model.Message;
using GaugeBuilder.ViewModel.Components;
using GalaSoft.MvvmLight.Messaging;

namespace GaugeBuilder.ViewModel.Command
{
    using System;
    using GalaSoft.MvvmLight;
    using GaugeBuilder.ViewModel.Command;

    public class DeleteViewModelWithParentCommand : ViewModelCommand
    {
        /// <summary>
        /// Position of the part in its parent before the first deletion; -1 means it has not been
        /// recorded yet.
        /// </summary>
        private int _indexInParent = -1;

        public DeleteViewModelWithParentCommand(ViewModelBase viewModel)
            : base(viewModel)
        {
        }

        #region ICommand Members

        public override void Do()
        {
            if (IsDone == false
                && _viewModel != null
                && _viewModel is ComponentViewModelBase)
            {
                IsDone = true;
                IsUndone = false;

                ComponentViewModelBase vm = _viewModel as ComponentViewModelBase;
                if (vm.Parent is ViewModelWithParts)
                {
                    // The message goes out while the part is still in the parent's list.
                    Messenger.Default.Send<PartDeletedMessage>(new PartDeletedMessage(vm));
                    // save data before deleting
                    if (_indexInParent == -1)
                    {
                        // The index is recorded only on the first Do; a later redo reuses it
                        // instead of measuring again.
                        _indexInParent = (vm.Parent as ViewModelWithParts).Parts.IndexOf(vm);
                    }
                    (vm.Parent as ViewModelWithParts).RemovePart(vm);
                }
            }
        }

        public override void Undo()
        {
            if (IsUndone == false
                && _viewModel != null
                && _viewModel is ComponentViewModelBase)
            {
                IsDone = false;
                IsUndone = true;

                ComponentViewModelBase vm = _viewModel as ComponentViewModelBase;
                // If the parent is not a ViewModelWithParts, the flags still switch in Do and Undo
                // but the part stays where it is.
                if (vm.Parent is ViewModelWithParts)
                {
                    int index = _indexInParent;
                    int count = (vm.Parent as ViewModelWithParts).Parts.Count;

                    // The saved index is used when it is still in range; an index at or past the
                    // count appends. For example, 3 parts and index 1 puts the part back second.
                    if (index == -1)
                    {
                        (vm.Parent as ViewModelWithParts).Parts.Add(vm);
                    }
                    else if (index < count)
                    {
                        (vm.Parent as ViewModelWithParts).Parts.Insert(index, vm);
                    }
                    else if (index >= count)
                    {
                        (vm.Parent as ViewModelWithParts).Parts.Add(vm);
                    }
                }
            }
        }

        #endregion ICommand Members

    }
}
