/*
 * Gives each test its own copy of the sample device tree, points the registry file and the current
 * directory into that copy, and opens MainWindow on it. Tests reach the window's private fields
 * and methods through reflection. A menu item's modal dialogs are answered from a queue of Steps
 * that a UI timer replays while the click is still blocked inside the dialog. Dispose deletes the
 * copy, so nothing carries over between tests. Parallel runs are turned off because the
 * environment variable, the current directory and console output belong to the whole process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IconChanger;
using JWMD.Registry;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IconChanger.Tests
{
    /// <summary>
    /// Starts the main window on a fresh copy of the sample device, as the start command does, and
    /// drives it through its menu items. Modal dialogs are answered by a timer, step by step.
    /// </summary>
    public abstract class DeviceTest : IDisposable
    {
        protected const string Start = @"Security\Shell\startinfo\start";
        /// <summary>
        /// A fresh GUID folder for each test instance keeps the device copies apart.
        /// </summary>
        protected readonly string Root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        protected readonly StringWriter Output = new StringWriter();
        /// <summary>The titles of the dialogs seen open while a menu item ran.</summary>
        protected readonly List<string> Opened = new List<string>();
        protected readonly MainWindow Window;

        protected DeviceTest()
        {
            string source = AppDomain.CurrentDomain.BaseDirectory;
            // This walks up from the output folder until a parent contains stubs, so the source
            // tree is found however deep the build output sits.
            while (!Directory.Exists(Path.Combine(source, "stubs")))
            {
                source = Path.GetDirectoryName(source);
            }
            foreach (string file in Directory.GetFiles(Path.Combine(source, "stubs", "device"), "*", SearchOption.AllDirectories))
            {
                // Keeping each file's path relative to the device folder makes the copy under Root
                // mirror the same tree.
                string copy = Root + file.Substring(Path.Combine(source, "stubs", "device").Length);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            // The registry file and the working directory are set before MainWindow is created, so
            // the window starts against this test's copy.
            Environment.SetEnvironmentVariable("JWMD_REGISTRY", Path.Combine(Root, "registry.xml"));
            Environment.CurrentDirectory = Path.Combine(Root, "Programs");
            GlobalHelper._show_garbage_icons = false;
            // Captured console output lets tests assert on messages the program prints, such as
            // the refresh and reset lines.
            Console.SetOut(Output);
            Window = new MainWindow();
            Window.Show();
            // This waits up to 200 × 50 ms, which is 10 seconds, pumping messages so the window
            // can fill its list before the test starts.
            for (int i = 0; i < 200 && List.Items.Count == 0; i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        public void Dispose()
        {
            Window.Dispose();
            // The working directory moves off Root first, so Root is no longer in use when it is
            // deleted.
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(Root, true);
        }

        protected ListView List
        {
            // lvLists is a private field of MainWindow, so it is read through Field.
            get { return (ListView)Field(Window, "lvLists"); }
        }

        protected string[] Names
        {
            get { return List.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray(); }
        }

        protected ListViewItem Item(string text)
        {
            return List.Items.Cast<ListViewItem>().First(i => i.Text == text);
        }

        protected void Select(string text)
        {
            Item(text).Selected = true;
            Application.DoEvents();
        }

        /// <summary>Selects the entry and activates it, as a tap does.</summary>
        protected void Open(string text)
        {
            Select(text);
            // OnItemActivate is not public, so it is called by reflection to fire ItemActivate the
            // way a tap would.
            Invoke(List, "OnItemActivate", EventArgs.Empty);
        }

        /// <summary>Clicks the main window's menu item, answering each dialog it opens with the steps.</summary>
        protected void Click(string menuItem, params Step[] steps)
        {
            Queue<Step> pending = new Queue<Step>(steps);
            // The limit is twenty seconds from the click. After that, any dialog still open is
            // closed so the test fails instead of hanging.
            DateTime limit = DateTime.Now.AddSeconds(20);
            // posted stays true from the moment an answer is queued until it starts running, so
            // later ticks cannot answer the same dialog twice.
            bool posted = false;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                // Only the newest open form answers, once the previous answer has begun; past the
                // time limit, a form nobody answers is closed so that the test fails, not hangs.
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f != Window && f.Visible);
                // Every visible dialog title is recorded on every tick, so a test can check that
                // an error box never appeared.
                if (form != null) Opened.Add(form.Text);
                // A step matches on both title and kind, so a Box step never answers an ordinary
                // form with the same caption, and the reverse.
                if (form != null && !posted && pending.Count > 0 && form.Text == pending.Peek().Title
                    && (form.GetType().Name == "MessageBoxForm") == pending.Peek().IsBox)
                {
                    Step step = pending.Dequeue();
                    posted = true;
                    // BeginInvoke runs the acts after this tick returns. If an act opens another
                    // modal dialog, it then blocks only itself, not the timer's tick.
                    form.BeginInvoke((MethodInvoker)delegate
                    {
                        posted = false;
                        foreach (Action<Form> act in step.Acts) act(form);
                    });
                }
                else if (DateTime.Now > limit && form != null)
                {
                    form.Close();
                }
            };
            timer.Start();
            ((MenuItem)Field(Window, menuItem)).PerformClick();
            // PerformClick returns only when the menu handler and every dialog it showed have
            // finished, so all answered steps have run by this point.
            timer.Dispose();
            Application.DoEvents();
            // Any step left in the queue means its dialog never appeared, and comparing the titles
            // shows which ones.
            Assert.Empty(pending.Select(s => s.Title));
        }

        protected class Step
        {
            public string Title;
            public bool IsBox;
            public Action<Form>[] Acts;
        }

        protected static Step On(string title, params Action<Form>[] acts)
        {
            return new Step { Title = title, Acts = acts };
        }

        /// <summary>Answers the message box with this caption by pressing the button.</summary>
        protected static Step Box(string caption, string button)
        {
            return new Step { Title = caption, IsBox = true, Acts = new[] { Press(button) } };
        }

        /// <summary>Clicks the button or menu item with this text or name.</summary>
        protected static Action<Form> Press(string text)
        {
            return f =>
            {
                // A button is matched by its text or its name. The form's menu is searched only
                // when no button matches, and a missing menu item throws.
                Button button = Controls(f).OfType<Button>().FirstOrDefault(c => c.Text == text || c.Name == text);
                if (button != null)
                {
                    button.PerformClick();
                }
                else
                {
                    // Menus flattens nested menus, so an item inside a submenu is found too.
                    Menus(f.Menu.MenuItems).First(m => m.Text == text).PerformClick();
                }
            };
        }

        protected static Action<Form> Set(string name, string text)
        {
            return f => Controls(f).First(c => c.Name == name).Text = text;
        }

        /// <summary>Picks the file in the open-file dialog.</summary>
        protected static Action<Form> Pick(string path)
        {
            return f =>
            {
                // The last ComboBox in the dialog is treated as the file-name box, and the path is
                // typed there before Open is pressed.
                Controls(f).Last(c => c.GetType() == typeof(ComboBox)).Text = path;
                Press("Open")(f);
            };
        }

        protected static IEnumerable<Control> Controls(Control parent)
        {
            // The search is depth first, with each control listed before its children, so First
            // returns outer controls before inner ones.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));
        }

        private static IEnumerable<MenuItem> Menus(Menu.MenuItemCollection items)
        {
            return items.Cast<MenuItem>().SelectMany(m => new[] { m }.Concat(Menus(m.MenuItems)));
        }

        protected static object Field(object owner, string name)
        {
            // A name that is not a field makes GetValue fail on null, so a renamed control fails
            // the test at once.
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
        }

        protected static void Invoke(object owner, string method, params object[] args)
        {
            owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
        }

        protected static string Reg(string key, string name)
        {
            // Values are read under HKEY_LOCAL_MACHINE. The sort test expects a missing value to
            // come back as null.
            return (string)IO.GetRegValue(@"HKEY_LOCAL_MACHINE\" + key, name);
        }
    }
}
