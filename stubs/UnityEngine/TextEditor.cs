// Stand-in for the Unity engine: TextEditor, used as a clipboard helper; Copy puts the selected text on Engine.Clipboard.
namespace UnityEngine
{
    public class TextEditor
    {
        private int mSelectStart;
        private int mSelectEnd;

        public string text = string.Empty;

        /// <summary>Selects all the text, as focusing the editor does.</summary>
        public void OnFocus()
        {
            mSelectStart = 0;
            mSelectEnd = text.Length;
        }

        public void Copy()
        {
            int start = System.Math.Min(mSelectStart, text.Length);
            int end = System.Math.Min(mSelectEnd, text.Length);
            if (end > start) Engine.Clipboard = text.Substring(start, end - start);
        }
    }
}
