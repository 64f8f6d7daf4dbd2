/*
 * Boots the add-in against an Outlook application object inside a fresh temporary root, then gives
 * tests helpers to sign in, open compose messages, write files and script the add-in's modal
 * windows. The constructor points the configuration, account folder and log file into that root
 * through environment variables and clears the service locator's static instance; only then does
 * it load the add-in, start it and load the ribbon with the session as its IRibbonUI. To script
 * windows, a test calls OnForms before the code that shows a modal window. The modal window's
 * message loop then fires a timer that runs each queued step, and the test calls Verify
 * afterwards. Get and Call reach private fields and methods by reflection. Parallel test runs are
 * disabled at assembly level because environment variables, the static locator and the
 * synchronization context are shared process or thread state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Box.Backstage.Managers;
using Box.Backstage.Services;
using Box.OutLook_AddIn;
using Box.OutLook_AddIn.Ribbon;
using Microsoft.Office.Core;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the add-in in the stand-in Outlook's object model, as Outlook does, with its own
    /// application-data and account folders; and drives the add-in's modal windows.
    /// </summary>
    public sealed class OutlookSession : IRibbonUI
    {
        public OutlookSession(string version = "16.0", string root = null)
        {
            // With no root given, each session gets a new, empty folder under the temp path, so
            // sessions never see each other's files.
            Root = root ?? Path.Combine(Path.GetTempPath(), "addin-tests", Guid.NewGuid().ToString("N"));
            // CreateDirectory also creates any missing parents, so this creates Root as well as
            // its account folder.
            Directory.CreateDirectory(Account);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            Environment.SetEnvironmentVariable("FILESHARING_ACCOUNT_DIR", Account);
            Environment.SetEnvironmentVariable("MONO_BROWSER_ENGINE", "webkit");
            Environment.SetEnvironmentVariable("ADDIN_LOG_FILE", Path.Combine(Root, "addin.log"));
            // Nulls the locator's private static field before the add-in loads, so this session
            // does not start from an instance an earlier session left behind.
            typeof(ServiceLocator).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

            // Installed before the add-in starts so that work it posts to a synchronization
            // context lands on this thread's message loop, which Until pumps with DoEvents.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Application = new Outlook.Application(version);
            AddIn = new ThisAddIn();
            // Load returns the ribbon object. OnStartup runs next, and Ribbon_Load receives this
            // session, so every ribbon invalidation is counted in Invalidations.
            Ribbon = (BoxRibbon)AddIn.Load(Application);
            AddIn.OnStartup();
            Ribbon.Ribbon_Load(this);
        }

        public string Root { get; private set; }
        public string Account { get { return Path.Combine(Root, "account"); } }
        public Outlook.Application Application { get; private set; }
        public ThisAddIn AddIn { get; private set; }
        public BoxRibbon Ribbon { get; private set; }
        public int Invalidations { get; private set; }

        public void Invalidate()
        {
            Invalidations++;
        }

        public static T Service<T>()
        {
            return ServiceLocator.Instance.GetService<T>();
        }

        public void SignIn()
        {
            // The click handler is called directly with a null control, and the assert fails the
            // test at once if sign-in did not leave a user authenticated.
            Ribbon.SignInClick(null);
            Assert.True(Service<LoginViewManager>().UserIsAuthenticated());
        }

        /// <summary>Opens a new compose message, as New Email does.</summary>
        public Outlook.MailItem Compose()
        {
            Outlook.MailItem message = Application.CreateItem(Outlook.OlItemType.olMailItem);
            message.Display(false);
            return message;
        }

        public string WriteFile(string relativePath, string content)
        {
            string path = Path.Combine(Root, relativePath);
            // Creates intermediate folders, so a path like "account/Projects/Plans/a.txt" lands
            // inside the account folder the add-in reads.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        #region Windows
        /// <summary>
        /// Runs each step, in order, on the next window of the step's type to be shown; the steps run
        /// from this thread's message loop (a modal window runs one).
        /// </summary>
        public static Steps OnForms(params Step[] steps)
        {
            return new Steps(steps);
        }

        public static Step On<T>(Action<T> act) where T : Form
        {
            // The cast cannot fail inside Tick, because Tick only matches forms whose exact
            // runtime type equals FormType; subclasses of T are not matched.
            return new Step { FormType = typeof(T), Act = form => act((T)form) };
        }

        public class Step
        {
            public Type FormType;
            public Action<Form> Act;
        }

        public sealed class Steps
        {
            private readonly Queue<Step> queue;
            /// <summary>
            /// Remembers windows already given to a step, so two steps of the same type, such as
            /// two message-box answers, act on two different windows.
            /// </summary>
            private readonly HashSet<Form> handled = new HashSet<Form>();
            /// <summary>
            /// A Windows Forms timer ticks only while this thread pumps messages, so steps progress
            /// only inside a modal window's loop or during Until.
            /// </summary>
            private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            private Exception failure;

            public Steps(Step[] steps)
            {
                queue = new Queue<Step>(steps);
                timer.Tick += Tick;
                // Starting here means OnForms must be called before the code that shows the
                // window, and on the same thread.
                timer.Start();
            }

            private void Tick(object sender, EventArgs e)
            {
                if (queue.Count == 0)
                {
                    timer.Stop();
                    return;
                }
                Step step = queue.Peek();
                // Picks the most recently opened visible form of the step's type that has a handle
                // and has not been handled. Until one exists, each tick returns and tries again 50
                // ms later.
                Form form = System.Windows.Forms.Application.OpenForms.Cast<Form>()
                    .LastOrDefault(f => f.GetType() == step.FormType && f.Visible && f.IsHandleCreated && !handled.Contains(f));
                if (form == null)
                {
                    return;
                }
                handled.Add(form);
                // The step is dequeued before it runs, so while it blocks in Until or a modal
                // call, later ticks can already match the next step, for example a message box the
                // step itself opened.
                queue.Dequeue();
                // Posting the step lets Tick return first; the step then runs from the message
                // loop and may pump nested loops without re-entering this Tick call.
                form.BeginInvoke(new MethodInvoker(() =>
                {
                    try
                    {
                        step.Act(form);
                    }
                    catch (Exception exception)
                    {
                        // Only the first failure is kept; clearing the queue and closing the form
                        // makes the blocking modal call return, so the test reaches Verify instead
                        // of hanging.
                        failure = failure ?? exception;
                        queue.Clear();
                        form.Close();
                    }
                }));
            }

            /// <summary>Fails with the first step's failure, or when a step never ran.</summary>
            public void Verify()
            {
                // Stopping the timer keeps leftover steps from acting on windows a later part of
                // the test opens.
                timer.Stop();
                if (failure != null)
                {
                    throw new Exception("A window step failed", failure);
                }
                // Reports how many steps never found their window and the form type the first of
                // them waited for.
                Assert.True(queue.Count == 0, queue.Count + " window step(s) never ran, the first for " + (queue.Count > 0 ? queue.Peek().FormType.Name : ""));
            }
        }

        /// <summary>Clicks the message box's button for the result and returns the message.</summary>
        public static Step Answer(DialogResult result, Action<string> message = null)
        {
            return On<Box.Backstage.Forms.BoxMessageBox>(box =>
            {
                if (message != null)
                {
                    message(Get<Label>(box, "messageLabel").Text);
                }
                // Single requires exactly one button carrying that result; anything else throws
                // inside the step and becomes the recorded failure.
                Get<FlowLayoutPanel>(box, "buttonPanel").Controls.OfType<Button>().Single(b => b.DialogResult == result).PerformClick();
            });
        }

        /// <summary>Lets the message loop run until the condition holds.</summary>
        public static void Until(Func<bool> condition, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                // Checks the deadline only while the condition is false; with the default of 20
                // seconds, a condition that never holds fails with "timed out".
                Assert.True(DateTime.Now < end, "timed out");
                // Pumping messages here is what lets the step timer tick and posted continuations
                // run while a step waits.
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static T Get<T>(object owner, string field)
        {
            // Walks up the base types, because GetField does not return private fields declared on
            // a base class.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (info != null)
                {
                    return (T)info.GetValue(owner);
                }
            }
            // Thrown only when no class in the chain declares the field; a field of another type
            // fails at the cast instead.
            throw new MissingFieldException(owner.GetType().Name, field);
        }

        public static object Call(object owner, string method, params object[] args)
        {
            // Searches by name only on the runtime type, which still finds protected inherited
            // methods such as OnClick; exceptions from the method arrive wrapped in
            // TargetInvocationException.
            return owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);
        }
        #endregion
    }
}
