/*
 * Test helpers that run the window's message loop until a condition holds, and reach private
 * fields and methods by name through reflection. Clicks go through PerformClick, and timers on the
 * UI thread answer modal windows while a blocking action runs. Clip writes the synthetic clip
 * files that every test opens; its pixel pattern lets tests compute any expected pixel value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FenteRia;

namespace FenteRia.Tests
{
    /// <summary>drives the program's windows as a user's clicks would, and reads their private parts</summary>
    static class Ui
    {
        /// <summary>
        /// Instance members of any visibility; static members are not searched.
        /// </summary>
        const BindingFlags ALL = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// Polls rather than waits for events, and returns false on timeout instead of throwing, so
        /// callers assert the result or just use it as a delay (until always false).
        /// </summary>
        public static bool Pump(Func<bool> until, int timeout_ms = 15000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeout_ms);
            while (until() == false)
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                // Lets the window handle pending messages between checks; the short sleep keeps
                // the loop from spinning.
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return true;
        }

        public static T Get<T>(object target, string name)
        {
            // Walks up the base types with DeclaredOnly because a private field of a base class is
            // not returned when searching the derived type.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, ALL | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    return (T)f.GetValue(target);
                }
            }
            // Naming a field that no type in the chain declares fails loudly rather than returning
            // a default.
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public static void Set(object target, string name, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, ALL | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public static object Call(object target, string name, params object[] args)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(ALL | BindingFlags.DeclaredOnly))
                {
                    // Overloads are told apart only by parameter count, so the first method with
                    // that name and count, most derived type first, is called.
                    if (m.Name == name && m.GetParameters().Length == args.Length)
                    {
                        try
                        {
                            return m.Invoke(target, args);
                        }
                        catch (TargetInvocationException e)
                        {
                            // Rethrows the exception from inside the called method, so asserts see
                            // the program's own exception type instead of the reflection wrapper.
                            throw e.InnerException;
                        }
                    }
                }
            }
            throw new MissingMethodException(target.GetType().Name, name);
        }

        /// <summary>click a private button or menu item of the window</summary>
        public static void Click(object target, string name)
        {
            object item = Get<object>(target, name);
            // Anything other than a tool strip item is cast to Button, so other control types
            // throw here.
            if (item is ToolStripItem)
            {
                ((ToolStripItem)item).PerformClick();
            }
            else
            {
                ((Button)item).PerformClick();
            }
        }

        /// <summary>answers each modal message with OK while the action runs; returns "caption|message" of each</summary>
        public static List<string> AnswerMessages(Action action)
        {
            List<string> seen = new List<string>();
            // A Windows Forms timer ticks on the UI thread, so it still fires inside the modal
            // loop that blocks action().
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
            {
                timer.Interval = 50;
                timer.Tick += delegate
                {
                    // Iterates over a copy, because setting DialogResult closes the modal form and
                    // removes it from the open forms while the loop runs.
                    foreach (Form form in new List<Form>(OpenForms()))
                    {
                        if (form is FormMessage && form.Visible)
                        {
                            seen.Add(form.Text + "|" + form.Controls["LLMessage"].Text);
                            form.DialogResult = DialogResult.OK;
                        }
                    }
                };
                timer.Start();
                action();
                // Keeps ticking for 200 ms after the action returns, so a message shown late is
                // still answered and recorded before the timer is disposed.
                Pump(() => false, 200);
            }
            return seen;
        }

        /// <summary>does this while the modal window of that name is shown</summary>
        public static void WhenShown(string name, Action<Form> answer)
        {
            // The timer is not disposed by the caller: it keeps ticking until a visible form with
            // that Name appears, and it never stops if none does.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form form in new List<Form>(OpenForms()))
                {
                    if (form.Name == name && form.Visible)
                    {
                        // Disposes the timer before answering, so the answer runs only once even
                        // if the form stays open.
                        timer.Dispose();
                        answer(form);
                        return;
                    }
                }
            };
            timer.Start();
        }

        public static IEnumerable<Form> OpenForms()
        {
            foreach (Form form in Application.OpenForms)
            {
                yield return form;
            }
        }

        public static string TempDir()
        {
            // A new GUID in "N" form keeps folders from different tests apart; the folder is left
            // behind after the test.
            string dir = Path.Combine(Path.GetTempPath(), "fenteria-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }

    /// <summary>writes a clip in the documented .bsi format</summary>
    static class Clip
    {
        public const int WIDTH = 32;
        public const int HEIGHT = 24;

        /// <summary>8-bit grey clip whose pixel (x, y) of frame i is (i * 16 + x) % 256, time stamps i * 1000 us</summary>
        public static string Write(string dir, int frames, double frame_rate = 1000)
        {
            // The name is fixed, so a second Write in the same folder replaces the first clip.
            string path = Path.Combine(dir, "clip.bsi");
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                // Header as BinaryWriter lays it out: width and height as Int32, the two UInt32
                // values 0 and 256, the frame rate as a double, the frame count and a zero Int32.
                w.Write(WIDTH);
                w.Write(HEIGHT);
                w.Write(0u);
                w.Write(256u);
                w.Write(frame_rate);
                w.Write(frames);
                w.Write(0);
                // 256 four-byte palette entries, each a grey level repeated three times plus a
                // zero byte.
                for (int i = 0; i < 256; i++)
                {
                    w.Write(new byte[] { (byte)i, (byte)i, (byte)i, 0 });
                }
                for (int i = 0; i < frames; i++)
                {
                    // Each frame is an 8-byte time stamp followed by 32 × 24 = 768 pixel bytes,
                    // row by row; frame 20 at x 0 wraps to 320 % 256 = 64.
                    w.Write((ulong)i * 1000);
                    for (int y = 0; y < HEIGHT; y++)
                    {
                        for (int x = 0; x < WIDTH; x++)
                        {
                            w.Write((byte)((i * 16 + x) % 256));
                        }
                    }
                }
            }
            return path;
        }
    }
}
