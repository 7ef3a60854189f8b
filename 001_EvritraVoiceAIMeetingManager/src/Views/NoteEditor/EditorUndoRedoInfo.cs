/*
 * Read-only records for the editor history: EditorUndoRedoInfo pairs a paragraph's text with a
 * caret pointer and the paragraph's name, and ParagraphText holds a paragraph's name together with
 * its baseline text.
 */
using System.Windows.Documents;

namespace Evritra.Voice.AIMeetingManager.Views.NoteEditor
{
    public class EditorUndoRedoInfo
    {
        public readonly TextPointer CursorPosition;
        public readonly string Text;
        public readonly string ParagraphName;
        public EditorUndoRedoInfo(string text, TextPointer cursorPosition,string name)
        {
            Text = text;
            CursorPosition = cursorPosition;
            ParagraphName = name;
        }
    }
    public class ParagraphText
    {
        public readonly string Name;
        public readonly string Text;
        public ParagraphText(string name, string text)
        {
            Name = name;
            Text = text;
        }
    }
}
