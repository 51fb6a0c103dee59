/*
 * Base for undoable commands on a view model. It holds the target view model and the IsDone and
 * IsUndone flags, which subclasses check and flip so that Do or Undo does not repeat.
 */
using System;
using Core.Command;
using GalaSoft.MvvmLight;

namespace GaugeBuilder.ViewModel.Command
{
    public abstract class ViewModelCommand : ICommand
    {
        [CLSCompliant(false)]
        protected ViewModelBase _viewModel;

        public ViewModelCommand(ViewModelBase viewModel)
        {
            _viewModel = viewModel;
            IsDone = false;
        }

        #region ICommand Members

        public bool IsDone { get; set; }

        public bool IsUndone { get; set; }

        public abstract void Do();

        public abstract void Undo();

        #endregion ICommand Members

    }
}
