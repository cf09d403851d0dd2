using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Answers the windows that the code under test opens, as a user would.</summary>
    static class Ui
    {
        /// <summary>
        /// Runs action; meanwhile each window that it opens is handed once to answer, from the
        /// message loop, so that a window the answer opens is answered in turn.
        /// </summary>
        public static void Answer(Action<Form> answer, Action action)
        {
            List<Form> answered = Application.OpenForms.Cast<Form>().ToList();
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    Form newest = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible);
                    if (newest != null && !answered.Contains(newest))
                    {
                        answered.Add(newest);
                        newest.BeginInvoke(answer, newest);
                    }
                };
                timer.Start();
                action();
            }
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>The text of a message box, or null for any other window.</summary>
        public static string MessageText(Form form)
        {
            FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            return text == null ? null : (string)text.GetValue(form);
        }
    }
}
