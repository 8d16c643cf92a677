/*
 * Holds a snapshot of an editor's text, decimal value, selection start and length, and a state
 * type, as plain get/set properties with no checks.
 */
namespace RalleLio.WPF.Controls
{
    public class EditorState
    {
        /// <summary>
        /// Selection values are never checked against the text, so a negative start or a length
        /// past its end is stored as given.
        /// </summary>
        private int selectionStart;
        private int selectionLength;
        private string text;
        private decimal value;
        private EditorStateType stateType;

        public EditorStateType StateType
        {
            get { return stateType; }
            set { stateType = value; }
        }
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        public decimal Value
        {
            get { return value; }
            set { this.value = value; }
        }
        public int SelectionStart
        {
            get { return selectionStart; }
            set { selectionStart = value; }
        }
        public int SelectionLength
        {
            get { return selectionLength; }
            set { selectionLength = value; }
        }
    }
}
