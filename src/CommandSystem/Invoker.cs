/*
 * Runs a list of ICommand objects forward and backward around a cursor. Advance executes the
 * command at the cursor and moves past it, and Undo steps back and reverts that command. UndoAll
 * reverts the executed commands newest first and empties the list, while Clear empties it without
 * reverting anything.
 */
using System.Collections.Generic;
using CommandSystem;

namespace CommandSystem
{
    public class Invoker
    {
        private List<ICommand> _commandList;

        /// <summary>
        /// The next index Advance will run; commands below it have been executed, and those from it
        /// on are pending.
        /// </summary>
        private int _currentCommandIndex;

        public Invoker()
        {
            _commandList = new List<ICommand>();
        }

        public bool Advance()
        {
            if (_commandList.Count <= _currentCommandIndex)
            {
                return false;
            }

            _commandList[_currentCommandIndex].Execute();
            ++_currentCommandIndex;
            return true;
        }

        public bool Undo()
        {
            if (_currentCommandIndex <= 0)
            {
                return false;
            }

            --_currentCommandIndex;
            _commandList[_currentCommandIndex].Revert();
            return true;
        }

        public void AddCommand(ICommand command)
        {
            // Appends after any pending commands and leaves the cursor unchanged.
            _commandList.Add(command);
        }

        public void UndoAll()
        {
            // Reverts the executed commands newest first, dropping every command until the list is
            // empty.
            while (_commandList.Count > 0)
            {
                var lastIndex = _commandList.Count - 1;
                if (lastIndex < _currentCommandIndex)
                    _commandList[lastIndex].Revert();
                _commandList.RemoveAt(lastIndex);
            }
            _currentCommandIndex = 0;
        }

        public void Clear()
        {
            _commandList.Clear();
            _currentCommandIndex = 0;
        }
    }
}
