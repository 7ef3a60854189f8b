/*
 * A Stack<T> that caps its size: Push drops the oldest items once Capacity is reached, and
 * RemoveExcess trims the stack to a given count. Both move the newest items into a temporary
 * stack, clear, and then push them back with base.Push in their original order.
 */
using System.Collections.Generic;

namespace Evritra.Voice.AIMeetingManager.Views.NoteEditor
{
    public class EditorStack<T> : Stack<T>
    {
        public int Capacity { get; set; }
        public EditorStack(int capacity)
        {
            Capacity = capacity;
        }

        public EditorStack()
        {

        }
        public new void Push(T item)
        {
            // For Capacity 3 holding a, b, c (c on top), pushing d keeps b and c and gives b, c,
            // d; with Capacity 0 the stack is cleared before every push.
            if (this.Count >= Capacity)
            {
                Stack<T> tempStack = new Stack<T>();
                for (int i = 0; i < Capacity - 1; i++)
                {
                    tempStack.Push(this.Pop());
                }
                this.Clear();
                while (tempStack.Count != 0)
                {
                    base.Push(tempStack.Pop());
                }
            }
            base.Push(item);
        }
        public void RemoveExcess(int count)
        {
            if (this.Count > count)
            {
                Stack<T> tempStack = new Stack<T>();
                for (int i = 0; i < count; i++)
                {
                    tempStack.Push(this.Pop());
                }
                this.Clear();
                while (tempStack.Count != 0)
                {
                    base.Push(tempStack.Pop());
                }
            }
        }
    }
}
