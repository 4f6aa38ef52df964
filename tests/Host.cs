// Test helper: the example host form, shown in a fresh working folder, with a watcher that closes each
// message box (keeping its text) and each context menu that pops up (keeping which one), since both are modal.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MovementTools;
using MovementToolsExample;
using P3API;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MovementTools.Tests
{
    sealed class Host : IDisposable
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        public readonly ExampleForm Form = new ExampleForm();
        public readonly List<string> Messages = new List<string>();
        public readonly List<ContextMenu> Menus = new List<ContextMenu>();
        public DialogResult Answer = DialogResult.Yes;
        readonly StringWriter output = new StringWriter();
        readonly TextWriter console = Console.Out;
        readonly string folder = Path.Combine(Path.GetTempPath(), "mt-" + Guid.NewGuid().ToString("N"));
        readonly string oldFolder = Directory.GetCurrentDirectory();
        ContextMenu shown;
        volatile bool done;

        public Host(Action<P3api> setup = null)
        {
            // The process-wide current directory is switched to the fresh folder, which Dispose
            // restores, so tests must not overlap; the assembly attribute above turns off parallel
            // runs for that reason.
            Directory.CreateDirectory(folder);
            Directory.SetCurrentDirectory(folder);
            // The trailing separator lets image files be written straight into the temp folder,
            // where the tests look for overview and tile files.
            Api.files.ImageFilePath = folder + Path.DirectorySeparatorChar;
            // Setup runs before the form is shown, so the control's load code already sees the
            // altered containers and inserts.
            if (setup != null) setup(Api);
            Console.SetOut(output);
            // Every ContextMenu field of the control gets a Popup handler that records the menu
            // and marks it as the one CloseModals must hide.
            foreach (FieldInfo f in typeof(UserControlMovementTools1).GetFields(Private))
            {
                ContextMenu menu = f.GetValue(Form.Tools) as ContextMenu;
                if (menu != null) menu.Popup += (s, e) => Menus.Add(shown = menu);
            }
            Form.Show();
            // Pumps pending messages so the form's load and first layout have run before any test
            // step.
            Application.DoEvents();
            // A background thread cannot keep the test process alive if Dispose is never reached.
            new Thread(Watch) { IsBackground = true }.Start();
        }

        public P3api Api { get { return Form.Api; } }
        public string Output { get { return output.ToString(); } }
        public string Folder { get { return folder; } }

        void Watch()
        {
            while (!done)
            {
                Thread.Sleep(50);
                // Message boxes and popped menus run their own modal message loop on the UI
                // thread. The posted call is dispatched inside that loop, so CloseModals runs
                // while the modal is open. Exceptions are swallowed because posting fails once the
                // form is closed.
                try { Form.BeginInvoke((Action)CloseModals); } catch (Exception) { }
            }
        }

        void CloseModals()
        {
            // The list is copied first because setting DialogResult closes a box and changes
            // OpenForms. Boxes already given a result are skipped, so each text is recorded once.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                if (f.GetType().Name == "MessageBoxForm" && f.DialogResult == DialogResult.None)
                {
                    Messages.Add((string)f.GetType().GetField("msgbox_text", Private).GetValue(f));
                    f.DialogResult = Answer;
                }
            if (shown == null) return;
            // Hiding the popped menu ends its modal tracking, so the test step that raised it can
            // return.
            typeof(ContextMenu).GetMethod("Hide", Private | BindingFlags.Public).Invoke(shown, null);
            shown = null;
        }

        /// <summary>A field of the control: a child control or a menu item.</summary>
        public T Get<T>(string name)
        {
            // The field may be public or private. A wrong name makes GetField return null and the
            // call throw, and T must match the field's type.
            return (T)typeof(UserControlMovementTools1).GetField(name, Private | BindingFlags.Public).GetValue(Form.Tools);
        }

        /// <summary>Raises an event of a child through its protected On... method, as the user's click does.</summary>
        public void Raise(string name, string method, EventArgs e)
        {
            Control c = Get<Control>(name);
            // The method is chosen by name and exact argument type, such as OnClick(EventArgs) or
            // OnMouseDown(MouseEventArgs).
            c.GetType().GetMethod(method, Private, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
        }

        public void Click(string name) { Raise(name, "OnClick", EventArgs.Empty); }

        public void Mouse(string name, string method, MouseButtons button, int x, int y)
        {
            Raise(name, method, new MouseEventArgs(button, 1, x, y, 0));
        }

        /// <summary>The overview box as it is painted now.</summary>
        public Bitmap Overview()
        {
            PictureBox box = Get<PictureBox>("pictureBoxRoadmap1");
            Bitmap bmp = new Bitmap(box.Width, box.Height);
            // DrawToBitmap renders the box as it would paint now, including the image and anything
            // drawn in its Paint handler.
            box.DrawToBitmap(bmp, new Rectangle(0, 0, box.Width, box.Height));
            return bmp;
        }

        public PointF Stage()
        {
            float x, y;
            Api.hardware.GetCurrentStagePosition(out x, out y, true);
            return new PointF(x, y);
        }

        public void Dispose()
        {
            // The watcher is stopped first. After the form closes, Console.Out and the old current
            // directory are restored before the folder is deleted, since Windows will not delete
            // the working directory of a running process.
            done = true;
            Form.Close();
            Form.Dispose();
            Application.DoEvents();
            Console.SetOut(console);
            Directory.SetCurrentDirectory(oldFolder);
            Directory.Delete(folder, true);
        }
    }
}
