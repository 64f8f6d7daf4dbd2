// Stand-in for Outlook: loads the add-in as Outlook does (its ribbon object, then its start) and shows an
// explorer with the messages of the Inbox folder, read windows and compose windows, each with the add-in's
// ribbon group (or, for version 12, the explorer's command bars).
// Settings: STANDIN_INBOX, the Inbox folder (default ~/Inbox; each subfolder is one received message named
// by its subject, its files the attachments, an optional body.html its HTML body); STANDIN_OUTLOOK_VERSION,
// the version Outlook reports (default 16.0).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Outlook;
using Application = Microsoft.Office.Interop.Outlook.Application;

namespace StandInOutlook
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            string version = Environment.GetEnvironmentVariable("STANDIN_OUTLOOK_VERSION") ?? "16.0";
            string inbox = Environment.GetEnvironmentVariable("STANDIN_INBOX") ??
                           Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Inbox");
            string addInPath = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Box.OutLook_AddIn.dll");

            var application = new Application(version);
            // Takes the first non-abstract OutlookAddInBase type that GetTypes lists and creates
            // it directly. Outlook instead finds a VSTO add-in through its registration and
            // manifest.
            Type addInType = Assembly.LoadFrom(addInPath).GetTypes().First(type => typeof(OutlookAddInBase).IsAssignableFrom(type) && !type.IsAbstract);
            var addIn = (OutlookAddInBase)Activator.CreateInstance(addInType);
            var ribbon = new RibbonHost(addIn.Load(application));
            addIn.OnStartup();

            var explorer = new ExplorerForm(application, ribbon, ReadInbox(application, inbox));
            application.InspectorOpened += inspector => new InspectorForm(application, inspector, ribbon).Show();
            System.Windows.Forms.Application.ThreadException += (sender, e) => MessageBox.Show(e.Exception.ToString(), "Add-in error");
            System.Windows.Forms.Application.Run(explorer);
        }

        /// <summary>Each subfolder of the Inbox folder is a received message.</summary>
        public static List<MailItem> ReadInbox(Application application, string inbox)
        {
            var messages = new List<MailItem>();
            if (!Directory.Exists(inbox))
            {
                return messages;
            }
            foreach (string folder in Directory.GetDirectories(inbox).OrderBy(path => path, StringComparer.Ordinal))
            {
                string bodyFile = Path.Combine(folder, "body.html");
                var message = new MailItem(application) { Subject = Path.GetFileName(folder), Sent = true };
                if (File.Exists(bodyFile))
                {
                    message.BodyFormat = OlBodyFormat.olFormatHTML;
                    message.HTMLBody = File.ReadAllText(bodyFile);
                }
                else
                {
                    message.BodyFormat = OlBodyFormat.olFormatPlain;
                    message.Body = string.Empty;
                }
                foreach (string file in Directory.GetFiles(folder).Where(file => file != bodyFile).OrderBy(path => path, StringComparer.Ordinal))
                {
                    message.Attachments.Add(file);
                }
                messages.Add(message);
            }
            return messages;
        }
    }

    public static class ControlExtensions
    {
        /// <summary>Runs the action on the control's thread, without waiting when called from another.</summary>
        public static void RunOnUi(this Control control, Action action)
        {
            if (control.InvokeRequired)
            {
                control.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }
    }

    /// <summary>Reads the add-in's ribbon XML and calls its callbacks by name.</summary>
    public class RibbonHost : IRibbonUI
    {
        /// <summary>
        /// Only elements in the 2009/07 customUI namespace are found, so a ribbon written against
        /// the 2006/01 namespace shows no groups or context menus here. Outlook 2010 and later
        /// accept both namespaces.
        /// </summary>
        private static readonly XNamespace Ns = "http://schemas.microsoft.com/office/2009/07/customui";
        private readonly object ribbonObject;
        private readonly List<RibbonPanel> panels = new List<RibbonPanel>();
        private readonly HashSet<string> loaded = new HashSet<string>();

        public RibbonHost(object ribbonObject)
        {
            this.ribbonObject = ribbonObject;
        }

        /// <summary>The ribbon XML for a window type, with onLoad called the first time.</summary>
        public XDocument GetCustomUI(string ribbonId)
        {
            var extensibility = ribbonObject as IRibbonExtensibility;
            string xml = extensibility == null ? null : extensibility.GetCustomUI(ribbonId);
            if (xml == null)
            {
                return null;
            }
            XDocument document = XDocument.Parse(xml);
            string onLoad = (string)document.Root.Attribute("onLoad");
            if (onLoad != null && loaded.Add(ribbonId))
            {
                Call(onLoad, this);
            }
            return document;
        }

        public IEnumerable<XElement> Groups(XDocument document)
        {
            return document == null ? Enumerable.Empty<XElement>() : document.Descendants(Ns + "group");
        }

        public IEnumerable<XElement> ContextMenuButtons(XDocument document, string idMso)
        {
            return document == null
                ? Enumerable.Empty<XElement>()
                : document.Descendants(Ns + "contextMenu").Where(menu => (string)menu.Attribute("idMso") == idMso).Elements(Ns + "button");
        }

        /// <summary>A control's property: the get* callback's answer, else the plain attribute.</summary>
        public object Get(XElement element, string property, IRibbonControl control)
        {
            string callback = (string)element.Attribute("get" + char.ToUpper(property[0]) + property.Substring(1));
            return callback != null ? Call(callback, control) : (string)element.Attribute(property);
        }

        public void Action(XElement element, IRibbonControl control)
        {
            string callback = (string)element.Attribute("onAction");
            if (callback != null)
            {
                Call(callback, control);
            }
        }

        public object Call(string name, object argument)
        {
            MethodInfo method = ribbonObject.GetType().GetMethod(name);
            if (method == null)
            {
                throw new MissingMethodException(ribbonObject.GetType().Name, name);
            }
            try
            {
                return method.Invoke(ribbonObject, new[] { argument });
            }
            catch (TargetInvocationException exception)
            {
                // Here the add-in's exception is shown in a message box and the callback yields
                // null. Outlook hides such callback errors unless showing add-in user interface
                // errors is turned on.
                MessageBox.Show(exception.InnerException.ToString(), "Add-in error");
                return null;
            }
        }

        public void Register(RibbonPanel panel)
        {
            lock (panels)
            {
                panels.Add(panel);
            }
            panel.Disposed += (sender, e) => { lock (panels) { panels.Remove(panel); } };
        }

        /// <summary>Every open window asks the callbacks again.</summary>
        public void Invalidate()
        {
            List<RibbonPanel> open;
            lock (panels)
            {
                open = panels.ToList();
            }
            foreach (var panel in open.Where(panel => panel.IsHandleCreated && !panel.IsDisposed))
            {
                panel.BeginInvoke(new MethodInvoker(panel.RefreshControls));
            }
        }
    }

    public class RibbonControl : IRibbonControl
    {
        public string Id { get; set; }
        public object Context { get; set; }
        public string Tag { get; set; }
    }

    /// <summary>The add-in's groups of one window's ribbon.</summary>
    public class RibbonPanel : FlowLayoutPanel
    {
        private readonly RibbonHost host;
        private readonly List<Action> refreshers = new List<Action>();
        private readonly ToolTip toolTip = new ToolTip();

        public RibbonPanel(RibbonHost host, XDocument document, object context)
        {
            this.host = host;
            Dock = DockStyle.Top;
            Height = 96;
            foreach (XElement group in host.Groups(document))
            {
                var box = new GroupBox { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Name = (string)group.Attribute("id") };
                var buttons = new FlowLayoutPanel { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false, Location = new Point(3, 16) };
                box.Controls.Add(buttons);
                var groupControl = new RibbonControl { Id = box.Name, Context = context };
                refreshers.Add(() => box.Text = host.Get(group, "label", groupControl) as string);
                // Every child of a group becomes a plain Button, whatever its kind, and only
                // label, image, screentip and visible are read. Menus, toggle buttons and
                // separators are therefore not drawn as Office draws them, and enabled and size
                // are ignored.
                foreach (XElement element in group.Elements())
                {
                    var control = new RibbonControl { Id = (string)element.Attribute("id"), Context = context, Tag = (string)element.Attribute("tag") };
                    var button = new Button { Name = control.Id, AutoSize = true, TextImageRelation = TextImageRelation.ImageAboveText };
                    XElement buttonElement = element;
                    button.Click += (sender, e) => host.Action(buttonElement, control);
                    refreshers.Add(() =>
                    {
                        button.Text = host.Get(buttonElement, "label", control) as string;
                        // A static image attribute comes back as a string, so the cast gives null
                        // and no picture shows; only a getImage callback that returns an Image
                        // shows one. Office passes a static image name to the customUI loadImage
                        // callback and also accepts imageMso, neither of which this stub does.
                        button.Image = host.Get(buttonElement, "image", control) as Image;
                        toolTip.SetToolTip(button, host.Get(buttonElement, "screentip", control) as string);
                        object visible = host.Get(buttonElement, "visible", control);
                        button.Visible = visible == null || Convert.ToBoolean(visible);
                    });
                    buttons.Controls.Add(button);
                }
                Controls.Add(box);
            }
            RefreshControls();
            host.Register(this);
        }

        public void RefreshControls()
        {
            foreach (var refresh in refreshers)
            {
                refresh();
            }
        }
    }

    /// <summary>A list of a message's attachments, with the add-in's context menu.</summary>
    public class AttachmentList : ListView
    {
        private readonly MailItem message;
        private readonly AttachmentSelection selection;

        public AttachmentList(MailItem message, AttachmentSelection selection, RibbonHost host, XDocument document)
        {
            this.message = message;
            this.selection = selection;
            View = View.List;
            MultiSelect = true;
            Height = 60;
            Dock = DockStyle.Bottom;
            Name = "attachments";
            SelectedIndexChanged += (sender, e) => selection.Set(SelectedItems.Cast<ListViewItem>().Select(item => (Attachment)item.Tag));
            var menu = new ContextMenuStrip();
            foreach (XElement element in host.ContextMenuButtons(document, "ContextMenuAttachments"))
            {
                var control = new RibbonControl { Id = (string)element.Attribute("id"), Context = selection };
                XElement buttonElement = element;
                menu.Items.Add(host.Get(element, "label", control) as string, host.Get(element, "image", control) as Image,
                    (sender, e) => host.Action(buttonElement, control));
            }
            ContextMenuStrip = menu;
            message.Changed += (sender, e) => this.RunOnUi(Fill);
            Fill();
        }

        private void Fill()
        {
            Items.Clear();
            foreach (Attachment attachment in message.Attachments)
            {
                Items.Add(new ListViewItem(attachment.FileName) { Tag = attachment });
            }
            selection.Set(Enumerable.Empty<Attachment>());
        }
    }

    /// <summary>The main window: the message list of the Inbox folder.</summary>
    public class ExplorerForm : Form
    {
        private readonly Application application;
        private readonly RibbonHost ribbon;
        private readonly XDocument document;
        private readonly ListView messageList;
        private readonly Panel attachmentPanel = new Panel { Dock = DockStyle.Bottom, Height = 60 };

        public ExplorerForm(Application application, RibbonHost ribbon, List<MailItem> messages)
        {
            this.application = application;
            this.ribbon = ribbon;
            Text = "Inbox - Outlook (stand-in " + application.Version + ")";
            Size = new Size(800, 560);

            messageList = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = true, Name = "messages" };
            messageList.Columns.Add("Subject", 400);
            messageList.Columns.Add("Attachments", 100);
            foreach (var message in messages)
            {
                messageList.Items.Add(new ListViewItem(new[] { message.Subject, message.Attachments.Count.ToString() }) { Tag = message });
            }
            messageList.SelectedIndexChanged += (sender, e) => SelectionChanged();
            messageList.DoubleClick += (sender, e) =>
            {
                if (messageList.SelectedItems.Count > 0)
                {
                    ((MailItem)messageList.SelectedItems[0].Tag).Display(false);
                }
            };

            var toolbar = new ToolStrip { Dock = DockStyle.Top, Name = "toolbar" };
            toolbar.Items.Add("New Email", null, (sender, e) => ((MailItem)application.CreateItem(OlItemType.olMailItem)).Display(false));

            Controls.Add(messageList);
            Controls.Add(attachmentPanel);
            if (application.Version.StartsWith("12."))
            {
                var menu = new MenuStrip { Dock = DockStyle.Top, Name = "commandBars" };
                Controls.Add(menu);
                application.Explorer.CommandBars.Changed += (sender, e) => this.RunOnUi(() => FillCommandBars(menu));
                FillCommandBars(menu);
            }
            else
            {
                document = ribbon.GetCustomUI("Microsoft.Outlook.Explorer");
                Controls.Add(new RibbonPanel(ribbon, document, application.Explorer));
            }
            Controls.Add(toolbar);
            Activated += (sender, e) => application.Activate(null);
            SelectionChanged();
        }

        private void SelectionChanged()
        {
            var selected = messageList.SelectedItems.Cast<ListViewItem>().Select(item => (MailItem)item.Tag).ToList();
            application.Explorer.Selection.Set(selected);
            attachmentPanel.Controls.Clear();
            if (selected.Count > 0)
            {
                attachmentPanel.Controls.Add(new AttachmentList(selected[0], application.Explorer.AttachmentSelection, ribbon, document) { Dock = DockStyle.Fill });
            }
        }

        private void FillCommandBars(MenuStrip menu)
        {
            menu.Items.Clear();
            foreach (CommandBar bar in application.Explorer.CommandBars)
            {
                foreach (CommandBarControl control in bar.Controls)
                {
                    menu.Items.Add(ToMenuItem(control));
                }
            }
        }

        private static ToolStripItem ToMenuItem(CommandBarControl control)
        {
            var item = new ToolStripMenuItem(control.Caption ?? control.TooltipText) { ToolTipText = control.TooltipText, Visible = control.Visible, Name = control.Tag };
            var popup = control as CommandBarPopup;
            if (popup != null)
            {
                foreach (CommandBarControl child in popup.Controls)
                {
                    item.DropDownItems.Add(ToMenuItem(child));
                }
            }
            var button = control as CommandBarButton;
            if (button != null)
            {
                item.Click += (sender, e) => button.Execute();
            }
            return item;
        }
    }

    /// <summary>A read window for a received message, a compose window for a new one.</summary>
    public class InspectorForm : Form
    {
        private readonly MailItem message;
        private readonly TextBox bodyBox;
        private bool updatingBody;

        public InspectorForm(Application application, Inspector inspector, RibbonHost ribbon)
        {
            message = (MailItem)inspector.CurrentItem;
            bool compose = !message.Sent;
            Size = new Size(700, 520);
            Text = (compose ? "Untitled - Message" : message.Subject + " - Message") + " (stand-in)";
            XDocument document = ribbon.GetCustomUI(compose ? "Microsoft.Outlook.Mail.Compose" : "Microsoft.Outlook.Mail.Read");

            bodyBox = new TextBox { Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Both, ReadOnly = !compose, Name = "body" };
            ShowBody();
            message.Changed += (sender, e) => { if (!updatingBody) this.RunOnUi(ShowBody); };
            bodyBox.TextChanged += (sender, e) =>
            {
                if (compose && bodyBox.Focused)
                {
                    updatingBody = true;
                    if (message.BodyFormat == OlBodyFormat.olFormatHTML) message.HTMLBody = bodyBox.Text; else message.Body = bodyBox.Text;
                    updatingBody = false;
                }
            };
            Controls.Add(bodyBox);
            Controls.Add(new AttachmentList(message, inspector.AttachmentSelection, ribbon, document));

            var subject = new TextBox { Dock = DockStyle.Top, Text = message.Subject, ReadOnly = !compose, Name = "subject" };
            subject.TextChanged += (sender, e) => message.Subject = subject.Text;
            Controls.Add(subject);
            if (compose)
            {
                var toolbar = new ToolStrip { Dock = DockStyle.Top, Name = "toolbar" };
                toolbar.Items.Add("Attach File", null, (sender, e) =>
                {
                    using (var dialog = new OpenFileDialog())
                    {
                        if (dialog.ShowDialog(this) == DialogResult.OK)
                        {
                            message.Attachments.Add(dialog.FileName);
                        }
                    }
                });
                Controls.Add(toolbar);
            }
            Controls.Add(new RibbonPanel(ribbon, document, inspector));
            Activated += (sender, e) => application.Activate(inspector);
            FormClosed += (sender, e) => inspector.OnClose();
        }

        private void ShowBody()
        {
            bodyBox.Text = message.BodyFormat == OlBodyFormat.olFormatHTML ? message.HTMLBody : message.Body;
        }
    }
}
