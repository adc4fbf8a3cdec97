using System.Windows.Forms;

namespace OpalCalc
{
    /// <summary>The input editor in which the user types the sheet.</summary>
    public class OpalTextBox : RichTextBox
    {
        public string text = "";
        public int caret;
        public string loadedFile = "";
        public bool saved = true;
        public string opalCalcTitle = "OpalCalc 1.0";
        public int lineNumber;
        public int oldLineNumber;
        public bool functionEdited;
        public bool mousedown;
        public bool showTimers;
        public long timerInParse;
        public long timerInUpdate;
        public long timerOutCalc;
        public bool toRecompile;
        public bool zooming;
        public bool _cursorlock;
        public string search = "";
        public double defaultFontSize = 28;
        public string font = "Microsoft Sans Serif";
        public bool fontbold;
        public bool fontitalic;
        public char align = 'l';
        public int tabSize = 4;

        OutputRichTextBox rtbo;
        Calculator calculator;

        public void SetRTBO(OutputRichTextBox rtbo, Calculator calculator) { this.rtbo = rtbo; this.calculator = calculator; }
        public string ztextToRTF() { return ""; }
        public void writeRtfToInput(string rtf) { }
        public void surgery(int caret, bool recalculate) { }
        public void _update() { }
        public void MasterUpdate() { }
        public void updateOutput() { }
        public string formatAnswersToRichTextBox() { return ""; }
        public void scrollOutput() { }
        public float charPixelWidth() { return 8; }
        public void buttonZoom(double factor) { }
        public new void Undo() { }
        public new void Redo() { }
        public void safePaste() { }
        public void CopyLine() { }
        public void RemoveLine() { }
        public void ClearLine() { }
        public string getLastNonBlankLine() { return ""; }
        public int getLineNumber() { return 0; }
        public void _clear() { }
        public void Bracketify() { }
        public void InsertDate(bool utc) { }
        public void InsertTime(bool utc) { }
        public void InsertDateTime(bool utc) { }
        public void findNext() { }
        public void findPrevious() { }
        public void minimize() { }
        public void keepOnTop() { }
        public void saveCustomStoredFuncs() { }
        public void ZeroOrphanVariables() { }
    }
}
