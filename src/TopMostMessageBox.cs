using System;
using System.Windows.Forms;

namespace NorreRen
{
    /// <summary>
    /// A message box shown above every other window. A box that another thread asks for, as the
    /// conversions on workerThread do, is shown on the thread of the program's window, which draws
    /// all of its windows.
    /// </summary>
    public static class TopMostMessageBox
    {
        public static DialogResult Show(string text, string caption)
        {
            return Show(text, caption, MessageBoxButtons.OK);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            Form window = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            if (window != null && window.InvokeRequired)
                return (DialogResult)window.Invoke(new Func<DialogResult>(delegate { return Show(text, caption, buttons); }));
            using (Form topMostOwner = new Form())
            {
                topMostOwner.TopMost = true;
                topMostOwner.ShowInTaskbar = false;
                return MessageBox.Show(topMostOwner, text, caption, buttons);
            }
        }
    }
}
