// Stands in for ICSharpCode.TextEditor's TextEditorControl, the editor of the Browser's edit tabs:
// a multiline TextBox underneath, with the one member TabPanel sets besides.
using System.Windows.Forms;

namespace ICSharpCode.TextEditor
{
    public class TextEditorControl : TextBox
    {
        public bool ShowVRuler { get; set; }

        public TextEditorControl()
        {
            Multiline = true;
        }
    }
}
