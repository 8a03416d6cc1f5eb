using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using MELDADEX.APP.Common;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MELDADEX.APP.Admin.Tests
{
    /// <summary>
    /// Drives the program's windows from a test: the main window as Program.Main opens it, clicks,
    /// and answers to the modal dialogs that open meanwhile.
    /// </summary>
    public static class Ui
    {
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string ConfigFile = Path.Combine(Bin, "sysania.xml");

        /// <summary>
        /// Runs Program.Main with args (the program becomes this process's entry assembly) and,
        /// once its window is shown, the test, then closes the window.
        /// </summary>
        public static void RunMain(string[] args, Action<frmStoreAdmin> test)
        {
            Exception failure = null;
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                frmStoreAdmin form = Application.OpenForms.OfType<frmStoreAdmin>().FirstOrDefault();
                if (form == null || !form.Visible) return;
                timer.Stop();
                Application.DoEvents();
                try { test(form); }
                catch (Exception ex) { failure = ex; }
                if (!form.IsDisposed) form.Close();
            };
            timer.Start();
            AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(Bin, "MELDADEX.APP.Admin.exe"), args);
            timer.Dispose();
            if (failure != null) throw new Exception(failure.Message, failure);
        }

        /// <summary>
        /// Runs action with the configuration file in use changed by edit, then restores the file.
        /// </summary>
        public static void WithConfig(Action<rrappConfiguration> edit, Action action)
        {
            string saved = File.ReadAllText(ConfigFile);
            try
            {
                rrappConfiguration config = ConfigurationManagement.Read(null, rrappConfigurationType.StoreInfo);
                edit(config);
                using (FileStream stream = File.Create(ConfigFile))
                    new XmlSerializer(typeof(rrappConfiguration)).Serialize(stream, config);
                action();
            }
            finally
            {
                File.WriteAllText(ConfigFile, saved);
            }
        }

        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Clicks the ribbon button, explorer item or application menu entry with that key.
        /// </summary>
        public static void Click(Form form, string key)
        {
            Control[] found = form.Controls.Find(key, true);
            if (found.Length > 0)
            {
                ((Button)found[0]).PerformClick();
                return;
            }
            ((Button)form.Controls.Find("ApplicationMenu", true)[0]).ContextMenuStrip.Items.Find(key, true)[0].PerformClick();
        }

        /// <summary>
        /// Answers the modal dialogs that open on this thread while action runs, one step each in
        /// order; a dialog past the steps is cancelled. Returns each dialog's text (a message box's
        /// message, else its title).
        /// </summary>
        public static List<string> Answer(Action action, params Action<Form>[] steps)
        {
            List<string> texts = new List<string>();
            Queue<Action<Form>> queue = new Queue<Action<Form>>(steps);
            Dictionary<Form, DateTime> seen = new Dictionary<Form, DateTime>();
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!f.Modal || !f.Visible) continue;
                    if (seen.ContainsKey(f))
                    {
                        // A dialog that outlives its answer by far is cancelled, so a test fails instead of hanging.
                        if (DateTime.Now - seen[f] > TimeSpan.FromSeconds(20)) f.DialogResult = DialogResult.Cancel;
                        continue;
                    }
                    seen[f] = DateTime.Now;
                    FieldInfo message = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    texts.Add(message != null ? (string)message.GetValue(f) : f.Text);
                    Action<Form> step = queue.Count > 0 ? queue.Dequeue() : Press(DialogResult.Cancel);
                    f.BeginInvoke((MethodInvoker)(() => step(f)));
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
            return texts;
        }

        public static Action<Form> Press(DialogResult result)
        {
            return f => f.DialogResult = result;
        }

        /// <summary>
        /// Fills the named inputs of a dialog, then clicks its OK button.
        /// </summary>
        public static Action<Form> Fill(params string[] nameValues)
        {
            return f =>
            {
                for (int i = 0; i < nameValues.Length; i += 2)
                    f.Controls.Find(nameValues[i], true)[0].Text = nameValues[i + 1];
                ((Button)f.Controls.Find("btnOK", true)[0]).PerformClick();
            };
        }
    }
}
