using System;
using System.Windows.Forms;

namespace NorreRen
{
    static class Program
    {
        /// <summary>
        /// Starts the converter. No licence exists, so it runs as the demo of the Professional edition.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            frmMainControl form = new frmMainControl();
            form.blDemo = true;
            form.blProfessionalEd = true;
            Application.Run(form);
        }
    }
}
