/*
 * Undoable nudge of a component in an arrow-key direction. The direction and step multiplier are
 * fixed when the command is built. Undo nudges with the same multiplier in the opposite direction.
 */
using GaugeBuilder.ViewModel.Components;
using System.Windows;
using System.Windows.Input;
using Core.Command;

namespace GaugeBuilder.ViewModel.Command
{
    public class NudgeViewModelWithBoundsCommand : ViewModelCommand
    {
        private readonly Key _direction;
        private readonly int _multiplyBy;

        public NudgeViewModelWithBoundsCommand(ComponentViewModelBase viewModel, Key key)
            : base(viewModel)
        {
            // Any key other than the four arrows is treated as Down.
            switch (key)
            {
                case Key.Left:
                case Key.Up:
                case Key.Right:
                case Key.Down:
                    _direction = key;
                    break;
                default:
                    _direction = Key.Down;
                    break;
            }

            // The Ctrl state is read when the command is built, not when Do runs.
            var isControl = Keyboard.IsKeyDown(Key.LeftCtrl) ||
                Keyboard.IsKeyDown(Key.RightCtrl);

            // Holding Ctrl gives a multiplier of 1, and a plain arrow press gives 10; Nudge
            // decides what that multiplier scales.
            _multiplyBy = isControl ? 1 : 10;
        }

        public override void Do()
        {
            if (IsDone == false
                && _viewModel is ComponentViewModelBase)
            {
                IsDone = true;
                IsUndone = false;
                ViewModelWithBounds.Nudge(_viewModel as ComponentViewModelBase, _direction, _multiplyBy);
            }
        }

        public override void Undo()
        {
            if (IsUndone == false
                && _viewModel is ComponentViewModelBase)
            {
                IsDone = false;
                IsUndone = true;

                Key opposite;
                if (_direction == Key.Left)
                {
                    opposite = Key.Right;
                }
                else if (_direction == Key.Up)
                {
                    opposite = Key.Down;
                }
                else if (_direction == Key.Down)
                {
                    opposite = Key.Up;
                }
                else
                {
                    // Only Right reaches this branch, because the constructor limits the direction
                    // to the four arrows.
                    opposite = Key.Left;
                }
                ViewModelWithBounds.Nudge(_viewModel as ComponentViewModelBase, opposite, _multiplyBy);
            }
        }
    }
}
