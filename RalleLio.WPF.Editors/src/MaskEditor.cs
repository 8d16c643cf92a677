/*
 * Turns a mask string into a row of place descriptors, keeps the entered characters in a parallel
 * slot array, and rebuilds both the shown Text and the Value from those slots. A Mask or
 * PromptChar change rebuilds the descriptors and re-flows the old Value into the new places, and a
 * Value set from outside re-fills the slots the same way. Typing, pasting, Backspace, Delete and
 * Cut edit the slots directly and then call Render. TextBox's own editing is blocked while a mask
 * is set. The updating flag stops Render's writes to Text and Value from coming back as a fresh
 * parse.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// A text box that takes input through a mask. Each mask character becomes a
    /// <see cref="LiteralDescriptor"/>: '0' a digit, '9' an optional digit, 'L' a letter, '?' an
    /// optional letter, 'A' a letter or digit, 'a' an optional letter or digit, 'C' any character,
    /// '&gt;' and '&lt;' turn what follows to upper or lower case, '\' makes the next character
    /// literal, and every other character is a literal shown as it is. Empty places show
    /// <see cref="PromptChar"/>. <see cref="Value"/> is the entered characters without literals
    /// and prompts. With no mask the editor is a plain text box.
    /// </summary>
    [ToolboxItem(true)]
    public class MaskEditor : TextBox
    {
        public static readonly DependencyProperty MaskProperty = DependencyProperty.Register(
            "Mask", typeof(string), typeof(MaskEditor), new PropertyMetadata(string.Empty, OnMaskChanged));

        public static readonly DependencyProperty PromptCharProperty = DependencyProperty.Register(
            "PromptChar", typeof(char), typeof(MaskEditor), new PropertyMetadata('_', OnMaskChanged));

        /// <summary>
        /// Binds two-way by default and pushes to the source on every change, so a bound property
        /// sees each keystroke.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(string), typeof(MaskEditor),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged,
                null, false, System.Windows.Data.UpdateSourceTrigger.PropertyChanged));

        /// <summary>
        /// descriptors, required, casing and slots are parallel and indexed by mask place;
        /// BuildDescriptors keeps them the same length.
        /// </summary>
        private readonly List<LiteralDescriptor> descriptors = new List<LiteralDescriptor>();
        private readonly List<int> casing = new List<int>();
        /// <summary>
        /// '\0' marks an empty place; literal places are never written and stay '\0'.
        /// </summary>
        private char[] slots = new char[0];
        private bool updating;

        static MaskEditor()
        {
            // The plain style of Themes/Generic.xaml.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MaskEditor), new FrameworkPropertyMetadata(typeof(MaskEditor)));
        }

        public MaskEditor()
        {
            // Dropped text would not pass through the slot logic, so drop is turned off.
            AllowDrop = false;
            // Catches paste, cut, undo and delete commands before TextBox runs them.
            CommandManager.AddPreviewExecutedHandler(this, OnPreviewCommandExecuted);
        }

        /// <summary>Gets or sets the mask.</summary>
        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        /// <summary>Gets or sets the character shown in empty places.</summary>
        public char PromptChar
        {
            get { return (char)GetValue(PromptCharProperty); }
            set { SetValue(PromptCharProperty, value); }
        }

        /// <summary>Gets or sets the entered characters, without literals and prompts.</summary>
        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>Gets the descriptors of the mask places.</summary>
        public IList<LiteralDescriptor> Descriptors
        {
            get { return descriptors.AsReadOnly(); }
        }

        /// <summary>Gets whether every required place is filled.</summary>
        public bool IsMaskCompleted
        {
            get
            {
                // Only editable, required places count, so optional places may stay empty; with no
                // mask the loop does not run and the result is true.
                for (int i = 0; i < descriptors.Count; i++)
                    if (descriptors[i].CanEdit && IsRequired(i) && slots[i] == '\0') return false;
                return true;
            }
        }

        private bool HasMask
        {
            get { return descriptors.Count > 0; }
        }

        private readonly List<bool> required = new List<bool>();

        private bool IsRequired(int index)
        {
            return required[index];
        }

        private static void OnMaskChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MaskEditor editor = (MaskEditor)d;
            // Value is read before the rebuild so the entered characters can be placed again under
            // the new mask or prompt.
            string value = editor.Value;
            editor.BuildDescriptors();
            editor.SetSlotsFromValue(value);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MaskEditor editor = (MaskEditor)d;
            // Render writes Value itself; without this guard the slots would be parsed again from
            // their own output.
            if (editor.updating) return;
            editor.SetSlotsFromValue((string)e.NewValue);
        }

        private void BuildDescriptors()
        {
            descriptors.Clear();
            required.Clear();
            casing.Clear();
            string mask = Mask ?? string.Empty;
            int currentCase = 0;
            for (int i = 0; i < mask.Length; i++)
            {
                char m = mask[i];
                // '>', '<' and '|' take no place; they only set the casing stored for the places
                // after them until the next such character.
                if (m == '>') { currentCase = 1; continue; }
                if (m == '<') { currentCase = -1; continue; }
                if (m == '|') { currentCase = 0; continue; }
                LiteralDescriptor d = new LiteralDescriptor();
                bool req = false;
                switch (m)
                {
                    // Only '0', 'L', 'A' and '&' set req; '9', '#', '?', 'a' and 'C' are optional
                    // places.
                    case '0': d.Regex = "^[0-9]$"; req = true; break;
                    case '9': d.Regex = "^[0-9 ]$"; break;
                    case '#': d.Regex = "^[0-9 +-]$"; break;
                    case 'L': d.Regex = "^\\p{L}$"; req = true; break;
                    case '?': d.Regex = "^\\p{L}$"; break;
                    case 'A': d.Regex = "^[\\p{L}0-9]$"; req = true; break;
                    case 'a': d.Regex = "^[\\p{L}0-9]$"; break;
                    case '&': d.Regex = "^\\S$"; req = true; break;
                    case 'C': d.Regex = "^.$"; break;
                    default:
                        // A backslash makes the next mask character a literal, so "\0" shows a
                        // fixed '0'; a backslash at the very end stays a literal backslash.
                        if (m == '\\' && i + 1 < mask.Length) m = mask[++i];
                        d.CanEdit = false;
                        d.Character = m;
                        d.Regex = string.Empty;
                        break;
                }
                descriptors.Add(d);
                required.Add(req);
                casing.Add(currentCase);
            }
            // Each new mask starts with every place empty.
            slots = new char[descriptors.Count];
        }

        private void SetSlotsFromValue(string value)
        {
            // With no mask, Value and Text are kept equal, so the editor behaves as a plain text
            // box.
            if (!HasMask)
            {
                if (Text != (value ?? string.Empty)) Text = value ?? string.Empty;
                return;
            }
            Array.Clear(slots, 0, slots.Length);
            int place = NextEditable(0);
            // Characters fill editable places left to right. A character that no place accepts is
            // dropped, and filling stops when no editable place is left. For mask "(000) 00" and
            // value "12345", the slots 1, 2, 3, 6 and 7 get filled, giving "(123) 45".
            foreach (char c in value ?? string.Empty)
            {
                if (place < 0) break;
                char accepted;
                if (!Accept(place, c, out accepted)) continue;
                slots[place] = accepted;
                place = NextEditable(place + 1);
            }
            Render();
        }

        private bool Accept(int place, char c, out char accepted)
        {
            LiteralDescriptor d = descriptors[place];
            // The character is first mapped by GetCorrectChar and must then pass Match. Casing is
            // applied only after the match, so ">L" turns 'b' into 'B'.
            accepted = d.GetCorrectChar(c);
            if (!d.Match(accepted)) return false;
            if (casing[place] > 0) accepted = char.ToUpper(accepted);
            else if (casing[place] < 0) accepted = char.ToLower(accepted);
            return true;
        }

        private int NextEditable(int from)
        {
            // Returns the first editable place at or after from, or -1 when there is none.
            for (int i = Math.Max(0, from); i < descriptors.Count; i++)
                if (descriptors[i].CanEdit) return i;
            return -1;
        }

        private int PreviousEditable(int before)
        {
            // Searches strictly before the index, clamped to the place count, and returns -1 when
            // no editable place is found.
            for (int i = Math.Min(before, descriptors.Count) - 1; i >= 0; i--)
                if (descriptors[i].CanEdit) return i;
            return -1;
        }

        /// <summary>Shows the slots and writes <see cref="Value"/>.</summary>
        private void Render()
        {
            StringBuilder text = new StringBuilder();
            StringBuilder value = new StringBuilder();
            for (int i = 0; i < descriptors.Count; i++)
            {
                // A literal shows its character, an empty place shows the prompt, and only filled
                // places go into Value. For "(000) 00" with "12" the text is "(12_) __" and Value
                // is "12".
                if (!descriptors[i].CanEdit) text.Append(descriptors[i].Character);
                else if (slots[i] == '\0') text.Append(PromptChar);
                else { text.Append(slots[i]); value.Append(slots[i]); }
            }
            updating = true;
            try
            {
                // Setting Text can move the caret, so its index is saved first and put back
                // afterwards, clamped to the new length.
                int caret = CaretIndex;
                Text = text.ToString();
                CaretIndex = Math.Min(caret, Text.Length);
                Value = value.ToString();
            }
            finally { updating = false; }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // Without a mask, user edits to Text flow into Value; the flag keeps OnValueChanged
            // from writing Text straight back.
            if (!HasMask && !updating)
            {
                updating = true;
                try { Value = Text; }
                finally { updating = false; }
            }
        }

        private void ClearRange(int start, int length)
        {
            // Bounds are clamped to the slot array; clearing a literal place has no effect on the
            // display.
            for (int i = Math.Max(0, start); i < Math.Min(slots.Length, start + length); i++) slots[i] = '\0';
        }

        private void InsertText(string input)
        {
            int position = CaretIndex;
            // A selection is emptied first, and the input starts at its left edge.
            if (SelectionLength > 0)
            {
                position = SelectionStart;
                ClearRange(SelectionStart, SelectionLength);
            }
            int place = NextEditable(position);
            foreach (char c in input)
            {
                if (place < 0) break;
                char accepted;
                if (!Accept(place, c, out accepted))
                {
                    // A typed literal steps over the same literal in the mask.
                    if (position < descriptors.Count && !descriptors[position].CanEdit && descriptors[position].Character == c)
                        position++;
                    continue;
                }
                slots[place] = accepted;
                position = place + 1;
                place = NextEditable(position);
            }
            Render();
            SelectionLength = 0;
            int next = NextEditable(position);
            // The caret lands on the next editable place after the last one filled, or at the end
            // of the text when none is left.
            CaretIndex = next < 0 ? Text.Length : next;
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (!HasMask) { base.OnPreviewTextInput(e); return; }
            // With a mask, the event is always marked handled so that TextBox never inserts the
            // text itself.
            e.Handled = true;
            if (IsReadOnly || string.IsNullOrEmpty(e.Text)) return;
            InsertText(e.Text);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (HasMask && !IsReadOnly)
            {
                if (e.Key == Key.Back)
                {
                    if (SelectionLength > 0) ClearRange(SelectionStart, SelectionLength);
                    else
                    {
                        // Backspace empties the nearest editable place before the caret and moves
                        // the caret onto it, skipping literals. For "(12_)" with the caret after
                        // '2', it clears the '2'.
                        int place = PreviousEditable(CaretIndex);
                        if (place >= 0) { slots[place] = '\0'; CaretIndex = place; }
                    }
                    // While the selection still stands the caret goes to its start, otherwise it
                    // keeps the place set above.
                    int caret = SelectionLength > 0 ? SelectionStart : CaretIndex;
                    Render();
                    SelectionLength = 0;
                    CaretIndex = caret;
                    e.Handled = true;
                }
                else if (e.Key == Key.Delete)
                {
                    int caret = SelectionStart;
                    if (SelectionLength > 0) ClearRange(SelectionStart, SelectionLength);
                    else
                    {
                        // Delete empties the first editable place at or after the caret, and the
                        // caret stays where it was.
                        int place = NextEditable(CaretIndex);
                        if (place >= 0) slots[place] = '\0';
                    }
                    Render();
                    SelectionLength = 0;
                    CaretIndex = caret;
                    e.Handled = true;
                }
                else if (e.Key == Key.Space)
                {
                    // Space goes through InsertText, so it fills only a place whose pattern takes
                    // a space, such as '9'.
                    InsertText(" ");
                    e.Handled = true;
                }
            }
            base.OnPreviewKeyDown(e);
        }

        private void OnPreviewCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (!HasMask) return;
            if (e.Command == ApplicationCommands.Paste)
            {
                // Pasted text is placed like typed text, so characters the places reject are
                // dropped.
                if (!IsReadOnly && Clipboard.ContainsText()) InsertText(Clipboard.GetText());
                e.Handled = true;
            }
            else if (e.Command == ApplicationCommands.Cut)
            {
                if (SelectionLength > 0) Clipboard.SetText(SelectedText);
                // Cut empties the selected places and leaves the literals in place.
                if (!IsReadOnly) { ClearRange(SelectionStart, SelectionLength); int caret = SelectionStart; Render(); CaretIndex = caret; }
                e.Handled = true;
            }
            else if (e.Command == ApplicationCommands.Undo || e.Command == ApplicationCommands.Redo
                     || e.Command == EditingCommands.Backspace || e.Command == EditingCommands.Delete
                     || e.Command == EditingCommands.DeleteNextWord || e.Command == EditingCommands.DeletePreviousWord)
            {
                // These commands would edit Text outside the slots, so while a mask is set they
                // are swallowed and do nothing.
                e.Handled = true;
            }
        }
    }
}
