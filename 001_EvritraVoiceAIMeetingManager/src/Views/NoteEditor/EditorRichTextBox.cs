/*
 * Replaces the built-in RichTextBox undo with a paragraph-level history in which each entry stores
 * the whole text of one paragraph, and undo or redo writes a stored text back into that paragraph.
 * Entries are pushed one edit late: OnTextChanged pushes the text recorded after the previous
 * edit, which is held in _lastUndoRedoInfo, so the top undo entry holds the text from before the
 * latest change. A paragraph's first edit uses baseline texts captured on the first key press.
 * Undo and Redo move the current text onto the opposite stack before restoring it, and set _isUndo
 * so that their own edits are not recorded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Evritra.Voice.AIMeetingManager.Views.NoteEditor
{
    public class EditorRichTextBox : RichTextBox
    {
        /// <summary>
        /// Both stacks keep their newest entry on top, and UndoLimitCount sets their Capacity.
        /// </summary>
        private EditorStack<EditorUndoRedoInfo> _undoStack;
        private EditorStack<EditorUndoRedoInfo> _redoStack;
        private int _undoLimit;
        /// <summary>
        /// True while Undo or Redo rewrites a paragraph, so OnTextChanged skips recording those
        /// changes.
        /// </summary>
        private bool _isUndo;
        /// <summary>
        /// Text of the caret paragraph after the last recorded edit, or the entry just restored;
        /// the next edit pushes it onto the undo stack.
        /// </summary>
        private EditorUndoRedoInfo _lastUndoRedoInfo;
        private bool _isLoadParagraphsTextList = false;
        /// <summary>
        /// Must be set to a positive value for undo to work, because with the default 0 LimitUndo
        /// empties the undo stack right after every push.
        /// </summary>
        public int UndoLimitCount
        {
            get { return _undoLimit; }
            set
            {
                _undoLimit = value;
                _undoStack.Capacity = value;
                _redoStack.Capacity = value;
            }
        }
        public bool CanUndo
        {
            get
            {
                return _undoStack != null && _undoStack.Count > 0;
            }
        }
        public bool CanRedo
        {
            get { return _redoStack != null && _redoStack.Count > 0; }
        }
        /// <summary>
        /// Paragraph texts keyed by paragraph Name, captured once and used as the pre-edit state
        /// for each paragraph's first change.
        /// </summary>
        private List<ParagraphText> _paragraphsTextList = new List<ParagraphText>();
        public EditorRichTextBox()
        {
            // Turns off the built-in undo so that only the two stacks track history.
            this.IsUndoEnabled = false;
            _undoStack = new EditorStack<EditorUndoRedoInfo>();
            _redoStack = new EditorStack<EditorUndoRedoInfo>();
            this.PreviewKeyDown += EditorRichTextBox_PreviewKeyDown;
        }

        private void EditorRichTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The snapshot is taken only on the first key press; later presses leave the baseline
            // list unchanged.
            if (!_isLoadParagraphsTextList)
            {
                _isLoadParagraphsTextList = true;
                foreach (Paragraph block in this.Document.Blocks)
                {
                    TextPointer start = block.ContentStart;
                    TextPointer end = block.ContentEnd;
                    if (start != null && end != null)
                    {
                        string text = new TextRange(start, end)?.Text;
                        _paragraphsTextList.Add(new ParagraphText(block.Name, text));
                    }
                }
            }
        }

        public void ClearUndo()
        {
           _undoStack.Clear();
            _redoStack.Clear();
        }

        public bool Undo()
        {
            if (!CanUndo)
            {
                return false;
            }
            _isUndo = true;
            // The current text of the paragraph about to be restored goes to the redo stack so
            // that Redo can reapply it; a blank name gives null text, which RedoInfo then skips.
            string name = _undoStack.Peek()?.ParagraphName;
            var text = GetParagraphText(name);
            _redoStack.Push(new EditorUndoRedoInfo(text, this.CaretPosition, name));
            var undoInfo = _undoStack.Pop();
            // Here the entry's own caret pointer locates the paragraph, while RedoInfo searches by
            // name.
            UndoInfo(undoInfo);
            ScrollToCursor(undoInfo.CursorPosition);
            _lastUndoRedoInfo = undoInfo;
            _isUndo = false;
            return true;
        }

        public bool Redo()
        {
            if (!CanRedo)
            {
                return false;
            }
            _isUndo = true;
            string name = _redoStack.Peek()?.ParagraphName;
            var text = GetParagraphText(name);
            _undoStack.Push(new EditorUndoRedoInfo(text, this.CaretPosition, name));
            var redoInfo = _redoStack.Pop();
            // Unlike Undo, this push is also trimmed to UndoLimitCount.
            LimitUndo();
            RedoInfo(redoInfo);
            ScrollToCursor(redoInfo?.CursorPosition);
            _lastUndoRedoInfo = redoInfo;
            _isUndo = false;
            return true;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (!_isUndo && this.IsFocused)
            {
                // A new edit discards any redo history.
                _redoStack.Clear();
                // Must run before the push: for a paragraph with no undo entry yet, it swaps in
                // the baseline text, so the first undo returns the paragraph to its text from
                // before any edit.
                UndoInfoFirstInsert();
                _undoStack.Push(_lastUndoRedoInfo);
                LimitUndo();
                var text = GetCursorParagraphText();
                string name = this.CaretPosition.Paragraph.Name;
                // Records the post-edit state, which is pushed only when the next edit happens.
                _lastUndoRedoInfo = new EditorUndoRedoInfo(text, this.CaretPosition, name);
            }
        }

        /// <summary>
        /// Keeps the newest UndoLimitCount entries; for example, a limit of 2 with 3 entries drops
        /// the oldest one.
        /// </summary>
        private void LimitUndo()
        {
            if (_undoStack.Count > UndoLimitCount)
            {
                _undoStack.RemoveExcess(UndoLimitCount);
            }
        }

        private void UndoInfo(EditorUndoRedoInfo undoInfo)
        {
            // An entry without text (its paragraph had no name) is not restored.
            if (undoInfo == null || undoInfo.Text == null)
            {
                return;
            }
            var paragraph = undoInfo.CursorPosition.Paragraph;
            paragraph.Inlines.Clear();
            paragraph.Inlines.Add(undoInfo.Text);
        }
        private void RedoInfo(EditorUndoRedoInfo redoInfo)
        {
            if (redoInfo == null || redoInfo.Text == null)
            {
                return;
            }
            var paragraph = this.Document.Blocks.FirstOrDefault(p => p.Name == redoInfo.ParagraphName) as Paragraph;
            if (paragraph == null)
            {
                return;
            }
            paragraph.Inlines.Clear();
            paragraph.Inlines.Add(redoInfo.Text);
        }
        /// <summary>
        /// Returns null for a blank name and an empty string when no paragraph has that name.
        /// </summary>
        private string GetParagraphText(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return null;
            }
            string text = string.Empty;
            Paragraph paragraph = Document.Blocks.FirstOrDefault(p => p.Name == name) as Paragraph;
            if (paragraph != null)
            {
                TextPointer start = paragraph.ContentStart;
                TextPointer end = paragraph.ContentEnd;
                if (start != null && end != null)
                {
                    text = new TextRange(start, end)?.Text;
                }
            }
            return text;
        }
        /// <summary>
        /// Returns an empty string when the caret is not inside a paragraph.
        /// </summary>
        private string GetCursorParagraphText()
        {
            string text = string.Empty;
            TextPointer start = CaretPosition.Paragraph?.ContentStart;
            TextPointer end = CaretPosition.Paragraph?.ContentEnd;
            if (start != null && end != null)
            {
                text = new TextRange(start, end)?.Text;
            }
            return text;
        }

        /// <summary>
        /// Moves the caret by collapsing the selection onto the stored pointer.
        /// </summary>
        private void ScrollToCursor(TextPointer position)
        {
            if (position == null)
            {
                return;
            }
            this.Selection.Select(position, position);
        }
        private void UndoInfoFirstInsert()
        {
            string name = CaretPosition.Paragraph?.Name;
            if (!_undoStack.Any(p => p.ParagraphName == name))
            {
                // Text is null when the paragraph was not present at the first key press, and
                // UndoInfo then skips that entry.
                string text = _paragraphsTextList.FirstOrDefault(p => p.Name == name)?.Text;
                _lastUndoRedoInfo = new EditorUndoRedoInfo(text, CaretPosition, name);
            }
        }
    }
}
