// Stand-in for the Office host types (Microsoft.Office.Core, Microsoft.Office.Interop.Outlook and
// Microsoft.Office.Tools.Outlook): Outlook can't be had here. Only the members that the add-in and the
// stand-in Outlook program call are present; they keep a small in-memory mail model.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;

namespace Microsoft.Office.Core
{
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    public interface IRibbonUI
    {
        void Invalidate();
    }

    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
        string Tag { get; }
    }

    public enum MsoAppLanguageID { msoLanguageIDUI = 2 }

    public enum MsoControlType { msoControlButton = 1, msoControlPopup = 10 }

    public enum MsoBarPosition { msoBarTop = 1 }

    public enum MsoButtonStyle { msoButtonIcon = 1, msoButtonCaption = 2, msoButtonIconAndCaption = 3 }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    /// <summary>The command bars of an Outlook 2007 explorer window.</summary>
    public class CommandBars : IEnumerable<CommandBar>
    {
        private readonly List<CommandBar> bars = new List<CommandBar>();

        /// <summary>Raised when a bar or control is added or changed, so the window can redraw.</summary>
        public event EventHandler Changed;

        /// <summary>
        /// Position, MenuBar and Temporary are ignored and the bar is simply appended; Office
        /// places a new bar as Position asks.
        /// </summary>
        public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
        {
            var bar = new CommandBar(this) { Name = Name as string };
            bars.Add(bar);
            OnChanged();
            return bar;
        }

        internal void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerator<CommandBar> GetEnumerator() { return bars.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class CommandBar
    {
        internal CommandBar(CommandBars owner)
        {
            Controls = new CommandBarControls(owner);
        }

        public string Name { get; set; }
        public bool Visible { get; set; }
        public CommandBarControls Controls { get; private set; }
    }

    public class CommandBarControls : IEnumerable<CommandBarControl>
    {
        private readonly CommandBars owner;
        private readonly List<CommandBarControl> controls = new List<CommandBarControl>();

        internal CommandBarControls(CommandBars owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Id, Parameter, Before and Temporary are ignored, and every Type except msoControlPopup
        /// gives a plain button appended at the end. Office builds the kind of control asked for
        /// and inserts it before the position that Before names.
        /// </summary>
        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            CommandBarControl control = (MsoControlType)Type == MsoControlType.msoControlPopup
                ? (CommandBarControl)new CommandBarPopup(owner)
                : new CommandBarButton(owner);
            controls.Add(control);
            owner.OnChanged();
            return control;
        }

        public IEnumerator<CommandBarControl> GetEnumerator() { return controls.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class CommandBarControl
    {
        private readonly CommandBars owner;
        private string caption;

        internal CommandBarControl(CommandBars owner)
        {
            this.owner = owner;
            Visible = true;
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value; owner.OnChanged(); }
        }

        public string Tag { get; set; }
        public string TooltipText { get; set; }
        public bool Visible { get; set; }
        public bool BeginGroup { get; set; }
    }

    public class CommandBarButton : CommandBarControl
    {
        internal CommandBarButton(CommandBars owner) : base(owner) { }

        public MsoButtonStyle Style { get; set; }
        public stdole.IPictureDisp Picture { get; set; }
        public stdole.IPictureDisp Mask { get; set; }

        public event _CommandBarButtonEvents_ClickEventHandler Click;

        /// <summary>What the window does when the user clicks the button.</summary>
        public void Execute()
        {
            bool cancelDefault = false;
            Click?.Invoke(this, ref cancelDefault);
        }
    }

    public class CommandBarPopup : CommandBarControl
    {
        internal CommandBarPopup(CommandBars owner) : base(owner)
        {
            Controls = new CommandBarControls(owner);
        }

        public CommandBarControls Controls { get; private set; }
    }
}

namespace Microsoft.Office.Interop.Outlook
{
    using Microsoft.Office.Core;

    public enum OlItemType { olMailItem = 0 }

    public enum OlBodyFormat { olFormatUnspecified = 0, olFormatPlain = 1, olFormatHTML = 2, olFormatRichText = 3 }

    public delegate void ItemEvents_10_BeforeAttachmentAddEventHandler(Attachment Attachment, ref bool Cancel);

    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);

    public delegate void InspectorEvents_10_CloseEventHandler();

    public interface InspectorEvents_10_Event
    {
        event InspectorEvents_10_CloseEventHandler Close;
    }

    /// <summary>The Outlook application: its explorer, its open inspectors and its version.</summary>
    public class Application
    {
        private readonly List<Inspector> openInspectors = new List<Inspector>();
        private readonly SynchronizationContext mainThreadContext = SynchronizationContext.Current;
        private readonly int mainThreadId = Thread.CurrentThread.ManagedThreadId;
        private Inspector activeInspector;

        /// <summary>
        /// Created on the UI thread; as in Outlook, a call from another thread is carried out on that
        /// thread once its message loop runs.
        /// </summary>
        public Application(string version)
        {
            Version = version;
            Inspectors = new Inspectors();
            LanguageSettings = new LanguageSettings();
            Explorer = new Explorer();
        }

        public string Version { get; private set; }
        public Inspectors Inspectors { get; private set; }
        public LanguageSettings LanguageSettings { get; private set; }

        /// <summary>The main window's explorer.</summary>
        public Explorer Explorer { get; private set; }

        /// <summary>Raised when an item is displayed, so the host can open a window for the inspector.</summary>
        public event Action<Inspector> InspectorOpened;

        /// <summary>
        /// Always returns the explorer made in the constructor; Outlook returns null when no
        /// explorer window is open.
        /// </summary>
        public Explorer ActiveExplorer()
        {
            return Explorer;
        }

        /// <summary>The inspector that was activated last, or null when none is open.</summary>
        public Inspector ActiveInspector()
        {
            return activeInspector;
        }

        /// <summary>
        /// ItemType is ignored: every call makes an HTML mail item with an empty body. Outlook
        /// makes an item of the type asked for, with the body format set in the user's mail
        /// options.
        /// </summary>
        public dynamic CreateItem(OlItemType ItemType)
        {
            return new MailItem(this) { BodyFormat = OlBodyFormat.olFormatHTML, HTMLBody = string.Empty };
        }

        /// <summary>Called by the host when a window gets the focus: null for the explorer.</summary>
        public void Activate(Inspector inspector)
        {
            if (inspector != null)
            {
                activeInspector = inspector;
            }
        }

        internal T OnMainThread<T>(Func<T> call)
        {
            if (mainThreadContext == null || Thread.CurrentThread.ManagedThreadId == mainThreadId)
            {
                return call();
            }
            T result = default(T);
            Exception error = null;
            mainThreadContext.Send(state =>
            {
                try
                {
                    result = call();
                }
                catch (Exception exception)
                {
                    error = exception;
                }
            }, null);
            if (error != null)
            {
                throw error;
            }
            return result;
        }

        internal void Display(MailItem item)
        {
            var inspector = new Inspector(this, item);
            openInspectors.Add(inspector);
            activeInspector = inspector;
            Inspectors.OnNewInspector(inspector);
            InspectorOpened?.Invoke(inspector);
        }

        internal void Closed(Inspector inspector)
        {
            openInspectors.Remove(inspector);
            if (activeInspector == inspector)
            {
                activeInspector = openInspectors.LastOrDefault();
            }
        }
    }

    public class LanguageSettings
    {
        /// <summary>Outlook's user interface language: the system's.</summary>
        public int this[MsoAppLanguageID id]
        {
            // The id is ignored and the current UI culture's LCID is returned. Office returns the
            // language set for the kind of language asked for.
            get { return CultureInfo.CurrentUICulture.LCID; }
        }
    }

    public class Inspectors
    {
        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        internal void OnNewInspector(Inspector inspector)
        {
            NewInspector?.Invoke(inspector);
        }
    }

    public class Explorer
    {
        public Explorer()
        {
            Selection = new Selection();
            AttachmentSelection = new AttachmentSelection();
            CommandBars = new CommandBars();
        }

        public Selection Selection { get; private set; }
        public AttachmentSelection AttachmentSelection { get; private set; }
        public CommandBars CommandBars { get; private set; }
    }

    public class Inspector : InspectorEvents_10_Event
    {
        private readonly Application application;

        internal Inspector(Application application, MailItem item)
        {
            this.application = application;
            CurrentItem = item;
            AttachmentSelection = new AttachmentSelection();
        }

        public dynamic CurrentItem { get; private set; }
        public AttachmentSelection AttachmentSelection { get; private set; }

        public event InspectorEvents_10_CloseEventHandler Close;

        /// <summary>Called by the host when the inspector's window closes.</summary>
        public void OnClose()
        {
            application.Closed(this);
            Close?.Invoke();
        }
    }

    /// <summary>What the user selected in a list, as the host sets it.</summary>
    public abstract class ItemSelection<T> : IEnumerable
    {
        private readonly List<T> items = new List<T>();

        public int Count { get { return items.Count; } }

        public void Set(IEnumerable<T> selected)
        {
            items.Clear();
            items.AddRange(selected);
        }

        public IEnumerator GetEnumerator() { return items.ToList().GetEnumerator(); }
    }

    /// <summary>Items selected in the explorer's message list.</summary>
    public class Selection : ItemSelection<object>
    {
    }

    /// <summary>Attachments selected in an attachment list.</summary>
    public class AttachmentSelection : ItemSelection<Attachment>
    {
    }

    public class MailItem
    {
        internal readonly Application application;

        public MailItem(Application application)
        {
            this.application = application;
            Attachments = new Attachments(this);
        }

        private string body;
        private string htmlBody;

        public string Subject { get; set; }

        /// <summary>True for a received message, false for one being composed.</summary>
        public bool Sent { get; set; }

        public string Body
        {
            get { return body; }
            set { body = value; OnChanged(); }
        }

        public string HTMLBody
        {
            get { return htmlBody; }
            set { htmlBody = value; OnChanged(); }
        }

        public OlBodyFormat BodyFormat { get; set; }
        public Attachments Attachments { get; private set; }

        public event ItemEvents_10_BeforeAttachmentAddEventHandler BeforeAttachmentAdd;

        /// <summary>Raised when the body or the attachments change, so an open window can redraw.</summary>
        public event EventHandler Changed;

        /// <summary>
        /// Modal is ignored and the call returns at once; in Outlook, a modal Display returns only
        /// once the window closes.
        /// </summary>
        public void Display(object Modal)
        {
            application.Display(this);
        }

        internal bool OnBeforeAttachmentAdd(Attachment attachment)
        {
            bool cancel = false;
            BeforeAttachmentAdd?.Invoke(attachment, ref cancel);
            return cancel;
        }

        internal void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Attachments : IEnumerable
    {
        private readonly MailItem parent;
        private readonly List<Attachment> items = new List<Attachment>();

        internal Attachments(MailItem parent)
        {
            this.parent = parent;
        }

        public int Count { get { return parent.application.OnMainThread(() => items.Count); } }

        /// <summary>Outlook collections are 1-based.</summary>
        public Attachment this[int index]
        {
            get { return parent.application.OnMainThread(() => items[index - 1]); }
        }

        /// <summary>Attaches a file; BeforeAttachmentAdd may cancel it, and then null is returned.</summary>
        public Attachment Add(object Source)
        {
            var attachment = new Attachment(parent, (string)Source);
            if (parent.OnBeforeAttachmentAdd(attachment))
            {
                return null;
            }
            items.Add(attachment);
            parent.OnChanged();
            return attachment;
        }

        internal void Remove(Attachment attachment)
        {
            items.Remove(attachment);
            parent.OnChanged();
        }

        internal int IndexOf(Attachment attachment)
        {
            return items.IndexOf(attachment) + 1;
        }

        public IEnumerator GetEnumerator() { return items.ToList().GetEnumerator(); }
    }

    public class Attachment
    {
        private readonly MailItem parent;
        private readonly string source;

        internal Attachment(MailItem parent, string source)
        {
            this.parent = parent;
            this.source = source;
            fileName = Path.GetFileName(source);
        }

        private readonly string fileName;

        public string FileName { get { return parent.application.OnMainThread(() => fileName); } }
        public dynamic Parent { get { return parent.application.OnMainThread(() => parent); } }
        public int Index { get { return parent.Attachments.IndexOf(this); } }
        public PropertyAccessor PropertyAccessor { get { return new PropertyAccessor(this); } }

        public void SaveAsFile(string Path)
        {
            parent.application.OnMainThread(() =>
            {
                File.Copy(source, Path, true);
                return true;
            });
        }

        /// <summary>
        /// Returns the path the file was attached from, so writing there changes that file; Outlook
        /// returns a copy in a temporary folder.
        /// </summary>
        public string GetTemporaryFilePath()
        {
            return source;
        }

        public void Delete()
        {
            parent.Attachments.Remove(this);
        }

        /// <summary>The content id: the file name, when the HTML body refers to it as cid:name.</summary>
        internal string ContentId
        {
            // Outlook reads the content id from a stored property; here it is inferred instead.
            // The file name counts as the id when the HTML body holds "cid:" and the name, in any
            // case, followed by a quote, '>', whitespace or the end. For example,
            // src="cid:photo.jpg" matches photo.jpg, but cid:photo.jpgx does not.
            get
            {
                string body = parent.HTMLBody ?? string.Empty;
                return Regex.IsMatch(body, "cid:" + Regex.Escape(fileName) + "(?![^\"'>\\s])", RegexOptions.IgnoreCase) ? fileName : string.Empty;
            }
        }
    }

    /// <summary>Reads the MAPI properties that tell an inline image from a file.</summary>
    public class PropertyAccessor
    {
        private const string ContentIdProperty = "http://schemas.microsoft.com/mapi/proptag/0x3712001E";
        private const string AttachFlagsProperty = "http://schemas.microsoft.com/mapi/proptag/0x37140003";
        private const string AttachMethodProperty = "http://schemas.microsoft.com/mapi/proptag/0x37050003";
        private const int AttachByValue = 1;
        private const int AttachRenderedInBody = 4;
        private readonly Attachment attachment;

        internal PropertyAccessor(Attachment attachment)
        {
            this.attachment = attachment;
        }

        public dynamic GetProperty(string SchemaName)
        {
            switch (SchemaName)
            {
                case ContentIdProperty:
                    return attachment.ContentId;
                case AttachFlagsProperty:
                    // The flags also come from that inference, and the attach method is always
                    // AttachByValue; Outlook reports each attachment's stored values.
                    return string.IsNullOrEmpty(attachment.ContentId) ? 0 : AttachRenderedInBody;
                case AttachMethodProperty:
                    return AttachByValue;
                default:
                    throw new COMException("The property " + SchemaName + " is unknown.");
            }
        }
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    using Microsoft.Office.Core;
    using Microsoft.Office.Interop.Outlook;

    /// <summary>The base of an Outlook add-in: Outlook asks it for its ribbon, then starts it.</summary>
    public abstract class OutlookAddInBase
    {
        public Application Application { get; private set; }

        public event EventHandler Startup;

        protected virtual IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return null;
        }

        /// <summary>Called by the host first: hands over the application and takes the ribbon.</summary>
        public IRibbonExtensibility Load(Application application)
        {
            Application = application;
            return CreateRibbonExtensibilityObject();
        }

        public void OnStartup()
        {
            Startup?.Invoke(this, EventArgs.Empty);
        }
    }
}
