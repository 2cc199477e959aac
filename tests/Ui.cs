using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace Radar3D_Light.Tests
{
    /// <summary>
    /// Reaches the forms' private controls and handlers, as the designer wires them.
    /// </summary>
    static class Ui
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        public static T Get<T>(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any | BindingFlags.DeclaredOnly);
                if (f != null)
                    return (T)f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        public static object Call(object o, string name, params object[] args)
        {
            try
            {
                return o.GetType().GetMethod(name, Any).Invoke(o, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// Runs an event handler the way its control raises it.
        /// </summary>
        public static void Click(object form, string handler)
        {
            Call(form, handler, null, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Answers what the program opens modally while a test drives it: a message box is closed and
    /// its text kept, a file dialog gets FilePath typed in and Open pressed, and any other form
    /// besides the main window goes to OnForm.
    /// </summary>
    class Answerer : IDisposable
    {
        public readonly List<string> Messages = new List<string>();
        public string FilePath;
        public Action<Form> OnForm;
        readonly Timer timer = new Timer();

        public Answerer()
        {
            timer.Interval = 1;
            timer.Tick += Tick;
            timer.Start();
        }

        void Tick(object sender, EventArgs e)
        {
            foreach (Form f in new ArrayList(Application.OpenForms))
            {
                if (f.GetType().Name == "MessageBoxForm")
                {
                    Messages.Add(Ui.Get<string>(f, "msgbox_text"));
                    f.Close();
                }
                else if (f.GetType().Name == "DialogForm")
                {
                    object dialog = Ui.Get<object>(f, "owner");
                    Ui.Get<ComboBox>(dialog, "fileNameComboBox").Text = FilePath;
                    Ui.Get<Button>(dialog, "openSaveButton").PerformClick();
                }
                else if (!(f is MainForm) && f.Visible && OnForm != null)
                {
                    OnForm(f);
                }
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
