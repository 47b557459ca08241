using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DalleTro.RadioNetworkEditor;

namespace RadioNetworkEditor.Tests
{
    /// <summary>
    /// Drives the program's windows the way a user does: menu clicks, and answers to the modal
    /// dialogs and message boxes they open (polled by a WinForms timer on the test's own thread,
    /// so it runs inside the dialog's message loop).
    /// </summary>
    internal static class Ui
    {
        /// <summary>Once a form of type T (or a message box whose text contains <paramref name="text"/>) opens, runs act on it.</summary>
        public static void WhenShown<T>(Action<T> act) where T : Form
        {
            Poll(() => Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible), f => act((T)f));
        }

        /// <summary>Once the form of the common dialog T (under mono a form of its own) opens, runs act on the dialog.</summary>
        public static void WhenDialogShown<T>(Action<T> act) where T : CommonDialog
        {
            // Matches a form by the CommonDialog held in its "owner" member.
            Poll(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && Get<object>(f, "owner") is T), f => act((T)Get<object>(f, "owner")));
        }

        /// <summary>Answers the next message box whose text contains <paramref name="text"/> with the button labelled <paramref name="button"/>.</summary>
        public static void AnswerMessageBox(string text, string button)
        {
            Poll(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm" && MessageText(f).Contains(text)),
                f => ClickButton(f, button));
        }

        /// <summary>
        /// Answers the next OpenFileDialog (under mono a form of its own) by typing the path and pressing Open,
        /// again whenever it shows (a press that comes before the dialog has settled is lost, and mono shows it anew).
        /// </summary>
        public static void AnswerFileDialog(string path)
        {
            // mono's dialogs start in ~/Desktop and, where a fresh machine lacks it, stop every press with a message
            System.IO.Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            Timer timer = new Timer { Interval = 200 };
            DateTime until = DateTime.Now.AddSeconds(30);
            Form f = null;
            // The found form is kept and pressed again every 200 ms while it is visible. The timer
            // runs for the full 30 s and ends only at the deadline.
            timer.Tick += (s, e) =>
            {
                if (f == null)
                    f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && Get<object>(x, "owner") is FileDialog);
                if (DateTime.Now > until)
                    timer.Dispose();
                else if (f != null && f.Visible)
                {
                    FileDialog dialog = (FileDialog)Get<object>(f, "owner");
                    Get<ComboBox>(dialog, "fileNameComboBox").Text = path;
                    Get<Button>(dialog, "openSaveButton").PerformClick();
                }
            };
            timer.Start();
        }

        private static string MessageText(Form f)
        {
            // Reads the private msgbox_text field. When the form has no such field, it falls back
            // to the window's title.
            FieldInfo msg = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return msg != null ? (string)msg.GetValue(f) : f.Text;
        }

        public static void ClickButton(Control parent, string text)
        {
            // Strips the '&' mnemonic marker, so "&Yes" matches "Yes". First throws if no button
            // matches.
            Button b = All(parent).OfType<Button>().First(x => x.Text.Replace("&", "") == text);
            b.PerformClick();
        }

        /// <summary>
        /// Yields depth-first, each control before its children. The parent itself is not included.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in All(c))
                    yield return d;
            }
        }

        /// <summary>
        /// Stops the timer before act runs, so a modal dialog that act opens cannot trigger this
        /// tick again. If nothing turns up within 30 s, act never runs and no error is raised.
        /// </summary>
        private static void Poll(Func<Form> find, Action<Form> act)
        {
            Timer timer = new Timer { Interval = 50 };
            DateTime until = DateTime.Now.AddSeconds(30);
            timer.Tick += (s, e) =>
            {
                Form f = find();
                if (f == null && DateTime.Now < until)
                    return;
                timer.Stop();
                timer.Dispose();
                if (f != null)
                    act(f);
            };
            timer.Start();
        }

        /// <summary>Opens the main window as Main does, without the offer to reopen the last workspace.</summary>
        public static MainForm OpenMainForm()
        {
            Setting("LastLoadedWorkspace", string.Empty);
            MainForm form = new MainForm();
            form.Show();
            // Lets the form's load and show handlers run before the caller touches it.
            Application.DoEvents();
            return form;
        }

        /// <summary>The program's saved settings (Properties.Settings.Default), by name.</summary>
        public static object Setting(string name, object value = null)
        {
            Type settings = typeof(MainForm).Assembly.GetType("DalleTro.RadioNetworkEditor.Properties.Settings");
            object current = settings.GetProperty("Default").GetValue(null, null);
            PropertyInfo p = settings.GetProperty(name);
            // A null value means read only, so a setting cannot be set to null here. An empty
            // string is written.
            if (value != null)
                p.SetValue(current, value, null);
            return p.GetValue(current, null);
        }

        /// <summary>
        /// Walks up the base types because GetField does not return private fields declared on a
        /// base class. At each level a field wins over a property. Throws MissingMemberException
        /// when no level has the name.
        /// </summary>
        public static T Get<T>(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
                if (f != null)
                    return (T)f.GetValue(o);
                PropertyInfo p = t.GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
                if (p != null)
                    return (T)p.GetValue(o, null);
            }
            throw new MissingMemberException(o.GetType().Name, name);
        }

        /// <summary>Clicks the menu item held in the named field of the form.</summary>
        public static void Click(object form, string menuItemField)
        {
            Get<MenuItem>(form, menuItemField).PerformClick();
            Application.DoEvents();
        }

        /// <summary>Pumps messages until the condition holds or the time is up.</summary>
        public static bool WaitFor(Func<bool> condition, int seconds = 30)
        {
            DateTime until = DateTime.Now.AddSeconds(seconds);
            // A condition already true returns at once without pumping.
            while (!condition())
            {
                if (DateTime.Now > until)
                    return false;
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return true;
        }
    }
}
