using System;
using System.Collections.Generic;
using System.Linq;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Defines object that is handling the logic for the undo/redo functionality.
    /// </summary>
    public class UndoRedoManager
    {
        /// <summary>
        /// States are kept in order, oldest first, and the counter indexes the one in effect.
        /// </summary>
        private List<EditorState> states = new List<EditorState>();
        private int counter = 0;

        /// <summary>
        /// Saves the current state of the editor.
        /// </summary>
        /// <param name="state">The state of the editor to save.</param>
        public void SaveChanges(EditorState state)
        {
            // A save drops any redo states after the counter, then appends, and the
            // counter moves to the end.
            if (states.Count > counter + 1)
            {
                states.RemoveRange(counter + 1, states.Count - counter - 1);
            }
            states.Add(state);
            counter = states.Count - 1;
        }

        /// <summary>
        /// Undoes the last action.
        /// </summary>
        /// <returns>A state that must be applied to the editor.</returns>
        public EditorState Undo()
        {
            // Undo stops at index zero, so the oldest state is returned again rather than null.
            if (counter > 0)
            {
                counter--;
            }
            return GetState();
        }

        /// <summary>
        /// Redoes the last undo action.
        /// </summary>
        /// <returns>A state that must be applied to the editor.</returns>
        public EditorState Redo()
        {
            // Redo stops at the last index; with three states it never moves past index two.
            if (counter + 1 < states.Count)
            {
                counter++;
            }
            return GetState();
        }

        /// <summary>
        /// Gets the state that should be applied after an undo or redo action.
        /// </summary>
        /// <returns>Current editor state.</returns>
        public EditorState GetState()
        {
            // Null comes back only when nothing has been saved yet.
            if (counter >=0 && counter < states.Count)
            {
                return states[counter];
            }
            return null;
        }
    }
}
