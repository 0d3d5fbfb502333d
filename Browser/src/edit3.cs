using belmeza.client;
using ICSharpCode.TextEditor;

namespace Browser
{
    /// <summary>
    /// The editor tabs: each editor knows its file (its Tag). TabPanel calls these with
    /// arguments typed object.
    /// </summary>
    public class edit3
    {
        public object thisTec;

        public TextEditorControl te(object g)
        {
            var tec = new TextEditorControl();
            tec.Tag = DataUtil.Gt3(g, "ph");
            return tec;
        }

        public void read3(TextEditorControl tec)
        {
            tec.Text = TextFileStore.ReadText((string)tec.Tag);
        }

        public string hs(object tec)
        {
            return PasswordHasher.strhash(TextFileStore.ReadText((string)((TextEditorControl)tec).Tag));
        }
    }
}
