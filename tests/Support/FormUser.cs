using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tests.Support
{
    /// <summary>
    /// Plays the user of a WinForms program under Mono: answers its file dialogs in order and
    /// records and closes every message box. Each answer runs when its dialog is up and gives the
    /// path to enter: null presses Cancel, "" keeps the name the program suggests; with no answer
    /// left the dialog is cancelled. Only forms of the thread that made it are touched.
    /// </summary>
    public sealed class FormUser : IDisposable
    {
        private readonly Queue<Func<string>> answers;
        private readonly Timer timer = new Timer { Interval = 50 };
        private readonly HashSet<Form> answered = new HashSet<Form>();
        public readonly List<string> Messages = new List<string>();

        public FormUser(params Func<string>[] answers)
        {
            this.answers = new Queue<Func<string>>(answers);
            timer.Tick += Tick;
            timer.Start();
        }

        public FormUser(string[] answers)
            : this(answers.Select(a => (Func<string>)(() => a)).ToArray())
        {
        }

        private void Tick(object sender, EventArgs e)
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !f.InvokeRequired && answered.Add(f)).ToArray())
            {
                // A dialog the program shows again (one OpenFileDialog in a loop) is answered again.
                f.VisibleChanged += (s, a) => { if (!f.Visible) answered.Remove(f); };
                if (f.GetType().Name == "DialogForm")
                {
                    object dialog = Field(f, "owner");
                    string name = answers.Count == 0 ? null : answers.Dequeue()();
                    if (name == null)
                    {
                        ((Button)Field(dialog, "cancelButton")).PerformClick();
                        continue;
                    }
                    if (name.Length > 0)
                    {
                        // Browse to the file's folder first: Mono's dialog hangs on a typed path
                        // while it shows its "Desktop" view (its remembered folder is gone).
                        object view = Field(dialog, "mwfFileView");
                        view.GetType().GetMethod("ChangeDirectory", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(object), typeof(string) }, null).Invoke(view, new object[] { null, Path.GetDirectoryName(name) });
                        ((ComboBox)Field(dialog, "fileNameComboBox")).Text = name;
                    }
                    ((Button)Field(dialog, "openSaveButton")).PerformClick();
                }
                else if (f.GetType().Name == "MessageBoxForm")
                {
                    Messages.Add((string)Field(f, "msgbox_text"));
                    ((Button[])Field(f, "buttons"))[0].PerformClick();
                }
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }

        public static object Field(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (f != null) return f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }
    }
}
