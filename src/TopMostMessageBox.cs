using System.Windows.Forms;

namespace NorreRen
{
    /// <summary>
    /// A message box shown above every other window, whichever thread asks for it.
    /// </summary>
    public static class TopMostMessageBox
    {
        public static DialogResult Show(string text, string caption)
        {
            return Show(text, caption, MessageBoxButtons.OK);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            using (Form topMostOwner = new Form())
            {
                topMostOwner.TopMost = true;
                topMostOwner.ShowInTaskbar = false;
                return MessageBox.Show(topMostOwner, text, caption, buttons);
            }
        }
    }
}
