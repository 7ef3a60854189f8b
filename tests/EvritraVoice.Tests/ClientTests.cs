using System.Linq;
using Evritra.Voice.AIMeetingManager.Views.NoteEditor;
using Xunit;

namespace EvritraVoice.Tests
{
    public class ClientTests
    {
        private static string[] Texts(EditorStack<ParagraphText> stack)
        {
            return stack.Select(p => p.Text).ToArray();
        }

        [Fact]
        public void EditorStackKeepsTheNewestParagraphTextsUpToItsCapacity()
        {
            var undo = new EditorStack<ParagraphText>(3);
            foreach (string text in new[] { "A", "B", "C", "D" })
            {
                undo.Push(new ParagraphText("p1", text));
            }
            // The oldest entry goes; the rest keep their order, newest on top.
            Assert.Equal(new[] { "D", "C", "B" }, Texts(undo));
            Assert.Equal("D", undo.Pop().Text);
            Assert.Equal("p1", undo.Peek().Name);

            // Without a capacity (the editor's stacks before UndoLimitCount is set) only the newest entry stays.
            var unlimited = new EditorStack<ParagraphText>();
            unlimited.Push(new ParagraphText("p1", "A"));
            unlimited.Push(new ParagraphText("p2", "B"));
            Assert.Equal(new[] { "B" }, Texts(unlimited));
        }

        [Fact]
        public void EditorStackRemoveExcessKeepsTheNewestCount()
        {
            var undo = new EditorStack<ParagraphText>(5);
            foreach (string text in new[] { "A", "B", "C" })
            {
                undo.Push(new ParagraphText("p1", text));
            }
            undo.RemoveExcess(3);
            Assert.Equal(new[] { "C", "B", "A" }, Texts(undo));
            undo.RemoveExcess(2);
            Assert.Equal(new[] { "C", "B" }, Texts(undo));
        }
    }
}
