/*
 * Keeps a linear undo and redo history of commands and exposes CanUndo and CanRedo as bindable
 * flags. Callers record a command with Add. Undo moves the newest done command to the undone list
 * and reverses it, and Redo moves it back and runs it again. After each Undo or Redo, both flags
 * are recomputed from the two list counts.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using Core.Command;

namespace GaugeBuilder.ViewModel.Command
{
    public class CommandAdvisor : ViewModelBase
    {
        /// <summary>
        /// Done commands in the order they were added; the last entry is the next one Undo
        /// reverses.
        /// </summary>
        private System.Collections.Generic.List<ICommand> _doneList { get; set; }
        /// <summary>
        /// Undone commands; the last entry is the most recently undone one, and Redo runs it first.
        /// </summary>
        private System.Collections.Generic.List<ICommand> _undoneList { get; set; }

        public CommandAdvisor()
        {
            _doneList = new System.Collections.Generic.List<ICommand>();
            _undoneList = new System.Collections.Generic.List<ICommand>();
        }

        /// <summary>
        /// Add trims the done list only when it already holds more than this many commands, so it
        /// can reach 101 entries.
        /// </summary>
        private const int _maxListSize = 100;

        private static CommandAdvisor _default = null;

        /// <summary>
        /// One shared instance, created on first access.
        /// </summary>
        public static CommandAdvisor Default
        {
            get
            {
                if (_default == null)
                {
                    _default = new CommandAdvisor();
                }
                return _default;
            }
        }

        private bool _canUndo;

        public bool CanUndo
        {
            get { return _canUndo; }
            set
            {
                if (_canUndo == value) return;
                _canUndo = value;
                this.RaisePropertyChanged("CanUndo");
            }
        }

        private bool _canRedo;

        public bool CanRedo
        {
            get { return _canRedo; }
            set
            {
                if (_canRedo == value) return;
                _canRedo = value;
                this.RaisePropertyChanged("CanRedo");
            }
        }

        [CLSCompliant(false)]
        public void Add(ICommand command)
        {
            if (_doneList.Count > _maxListSize)
            {
                _doneList.RemoveAt(0);
            }

            _doneList.Add(command);
            // A new command invalidates the redo history.
            _undoneList.Clear();
            CanUndo = true;
            CanRedo = false;
        }

        public void Undo()
        {
            if (_doneList.Count > 0)
            {
                var command = _doneList[_doneList.Count - 1];
                // The command moves to the undone list before its Undo runs, so an exception from
                // Undo leaves it on the undone list.
                if (command != null && _doneList.Remove(command))
                {
                    _undoneList.Add(command);
                    command.Undo();
                }
            }
            CanUndo = _doneList.Count > 0;
            // Only an undone command can be redone: re-running the latest done command does nothing.
            CanRedo = _undoneList.Count > 0;
        }

        public void Redo()
        {
            if (_undoneList.Count > 0)
            {
                var command = _undoneList[_undoneList.Count - 1];
                if (command != null && _undoneList.Remove(command))
                {
                    _doneList.Add(command);
                    command.Do();
                }
            }
            else if (_doneList.Count > 0)
            {
                // With nothing to redo, the newest done command gets Do called again and stays in
                // the done list.
                var command = _doneList[_doneList.Count - 1];
                if (command != null)
                {
                    command.Do();
                }
            }
            CanUndo = _doneList.Count > 0;
            CanRedo = _undoneList.Count > 0;
        }

        /// <summary>
        /// Empties both histories but leaves CanUndo and CanRedo at their last values until the
        /// next Add, Undo or Redo.
        /// </summary>
        internal void Clear()
        {
            _doneList.Clear();
            _undoneList.Clear();
        }
    }
}
