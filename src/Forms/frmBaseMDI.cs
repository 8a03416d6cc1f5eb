using System;
using System.Windows.Forms;

namespace MELDADEX.APP.Forms
{
    /// <summary>
    /// Why a child form reports its status: Ready writes Text to the first panel, Print writes
    /// Text, Text2 and Text3 to the first three; None (the default) clears them.
    /// </summary>
    public enum StatusChangeReason
    {
        None,
        Ready,
        Print
    }

    public class StatusChangeEventArgs : EventArgs
    {
        public StatusChangeEventArgs()
        {
        }

        public StatusChangeEventArgs(StatusChangeReason reason, string text)
        {
            Reason = reason;
            Text = text;
        }

        public StatusChangeReason Reason { get; set; }
        public string Text { get; set; }
        public string Text2 { get; set; }
        public string Text3 { get; set; }
    }

    /// <summary>
    /// A message from the main window to its child forms; an empty connection string means the
    /// connection was dropped.
    /// </summary>
    public class FormMessageEventArgs : EventArgs
    {
        public FormMessageEventArgs(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; private set; }
    }

    /// <summary>
    /// What a module sees of the main window.
    /// </summary>
    public interface IMDIController
    {
        void ChildStatusChanged(object sender, StatusChangeEventArgs e);
        void SendFormMessage(object sender, FormMessageEventArgs e);
    }

    /// <summary>
    /// A child form of the main window.
    /// </summary>
    public interface IMDIChild
    {
        void ActivateChild();
        void FormMessage(object sender, FormMessageEventArgs e);
    }

    /// <summary>
    /// The base of the application's main window: an MDI container that shows its children's status
    /// and hands its messages on to them.
    /// </summary>
    public class frmBaseMDI : Form, IMDIController
    {
        public frmBaseMDI()
        {
            this.IsMdiContainer = true;
        }

        public virtual void ChildStatusChanged(object sender, StatusChangeEventArgs e)
        {
        }

        public void SendFormMessage(object sender, FormMessageEventArgs e)
        {
            foreach (Form frm in this.MdiChildren)
            {
                IMDIChild child = frm as IMDIChild;
                if (child != null)
                    child.FormMessage(sender, e);
            }
        }
    }
}
