using System.Windows.Forms;
using MELDADEX.APP.Resources;

namespace MELDADEX.APP.Forms
{
    /// <summary>
    /// Message boxes for errors met in the forms.
    /// </summary>
    public static class Dialog
    {
        public static void HandleError(string message, string caption)
        {
            MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Shows the error with OK and Cancel; returns true when the user goes on with OK.
        /// </summary>
        public static bool HandleErrorCancel(string message)
        {
            return MessageBox.Show(message, AppResource.STORE_OPR_ADMIN, MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.OK;
        }

        /// <summary>
        /// OK and Cancel at the foot of a dialog.
        /// </summary>
        public static Control Buttons(Form frm)
        {
            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.Dock = DockStyle.Bottom;
            panel.FlowDirection = FlowDirection.RightToLeft;
            panel.Height = 34;
            Button cancel = new Button();
            cancel.Name = "btnCancel";
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            Button ok = new Button();
            ok.Name = "btnOK";
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            panel.Controls.AddRange(new Control[] { cancel, ok });
            frm.AcceptButton = ok;
            frm.CancelButton = cancel;
            return panel;
        }
    }
}
