using System.Collections.Generic;

namespace OpalCalc
{
    /// <summary>
    /// Fixed ring of inputs with cursor positions; with size 5, the sixth push overwrites slot 0.
    /// </summary>
    public class UndoRedo
    {
        private KeyValuePair<string,int>[] undo;
        public int undoIndex = -1;
        public int max;
        public int size;
        public bool flagWrap;
        // The oldest entry kept: it moves on only when a push overwrites it.
        public int min;

        public UndoRedo(int size = 5)
        {
            this.size = size;
            undo = new KeyValuePair<string,int>[size];
        }

        public void push(string s,int i)
        {
            // Pushing after undo overwrites forward entries, since max becomes the new position.
            undoIndex++;
            if (undoIndex == size)
            {
                undoIndex = 0;
                flagWrap = true;
            }
            if (flagWrap && undoIndex == min) min = (min + 1) % size;
            max = undoIndex;
            undo[undoIndex] = new KeyValuePair<string,int>(s,i);
        }

        public KeyValuePair<string,int> Undo()
        {
            // At the oldest entry Undo stays put and returns it; after wrapping, the oldest is min,
            // since the forward entries a push after an undo drops are not history.
            if ((!flagWrap && undoIndex == 0) || (flagWrap && undoIndex == min)) return undo[undoIndex];
            undoIndex--;
            if (undoIndex < 0) undoIndex = size - 1;
            return undo[undoIndex];
        }

        public KeyValuePair<string,int> Redo()
        {
            // Redo stops at the newest entry and returns it again.
            if (undoIndex == max) return undo[undoIndex];
            undoIndex++;
            if (undoIndex == size) undoIndex = 0;
            return undo[undoIndex];
        }
    }
}
