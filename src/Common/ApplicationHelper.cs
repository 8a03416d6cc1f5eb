/*
 * Builds a modal About dialog in code and shows it. One label holds the title, the program
 * version, the server and the database on separate lines, and one OK button closes the dialog.
 */
using System.Drawing;
using System.Windows.Forms;
using MELDADEX.APP.Resources;

namespace MELDADEX.APP.Common
{
    public static class ApplicationHelper
    {
        /// <summary>
        /// The About box: the title, the version, and the server and database of the stored
        /// configuration.
        /// </summary>
        public static void HelpAbout(string server, string database, string title)
        {
            // The using block disposes the form and its controls once ShowDialog returns, because
            // a form shown modally is not disposed when it closes.
            using (Form frm = new Form())
            {
                frm.Text = AppResource.LBL_ABOUT;
                frm.FormBorderStyle = FormBorderStyle.FixedDialog;
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.MinimizeBox = frm.MaximizeBox = false;
                frm.ClientSize = new Size(340, 150);
                Label info = new Label();
                info.Name = "lblInfo";
                info.SetBounds(12, 12, 316, 90);
                info.Text = string.Join("\n", title, "V: " + ApplicationData.Version,
                    AppResource.TAB_SERVER + ": " + server, AppResource.TAB_DATABASE + ": " + database);
                Button ok = new Button();
                ok.Text = "OK";
                // With DialogResult set, a click closes the dialog, and AcceptButton lets Enter do
                // the same.
                ok.DialogResult = DialogResult.OK;
                ok.SetBounds(253, 115, 75, 23);
                frm.Controls.AddRange(new Control[] { info, ok });
                frm.AcceptButton = ok;
                frm.ShowDialog();
            }
        }
    }
}
