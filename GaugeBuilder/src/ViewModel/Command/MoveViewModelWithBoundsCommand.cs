/*
 * Undoable move of a component's bounds to a given point. The starting location is read from the
 * bounds when the command is built, so the command must be built before the component moves. Do
 * moves to the new point, and Undo moves back to the captured one.
 */
using GaugeBuilder.ViewModel.Components;
using System.Windows;
using Core.Command;

namespace GaugeBuilder.ViewModel.Command
{
    public class MoveViewModelWithBoundsCommand : ViewModelCommand
    {
        private readonly Point _newLocation;
        private readonly Point _oldLocation;

        public MoveViewModelWithBoundsCommand(ComponentViewModelBase viewModel, Point location) : base(viewModel)
        {
            var bounds = ViewModelWithBounds.GetBoundsFrom(viewModel);
            _oldLocation = bounds.Location;
            _newLocation = location;
        }

        public override void Do()
        {
            if (IsDone == false)
            {
                IsDone = true;
                IsUndone = false;
                ViewModelWithBounds.MoveTo(_viewModel, _newLocation);
            }
        }

        public override void Undo()
        {
            if (IsUndone == false)
            {
                IsDone = false;
                IsUndone = true;
                ViewModelWithBounds.MoveTo(_viewModel, _oldLocation);
            }
        }
    }
}
