// A plain stand-in for Revit's API (Autodesk Revit, a CAD host that is not rebuilt here): the attributes,
// application, event and UI types the RenumberingTool add-in calls, written from those calls. There is no
// UI: a selection picks from the elements the host queued, a task dialog keeps what it was to show, and
// an external event runs its handler at once with the host's UIApplication.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI.Selection;

namespace Autodesk.Revit.Attributes
{
    public enum RegenerationOption { Manual }
    public enum TransactionMode { Manual }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute { public RegenerationAttribute(RegenerationOption option) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute { public TransactionAttribute(TransactionMode mode) { } }
}

namespace Autodesk.Revit.ApplicationServices
{
    public class Application { }

    public class ControlledApplication
    {
        public event EventHandler<FailuresProcessingEventArgs> FailuresProcessing;
    }
}

namespace Autodesk.Revit.DB.Events
{
    public class FailuresProcessingEventArgs : EventArgs
    {
        private readonly FailuresAccessor _accessor;
        public FailuresProcessingEventArgs(FailuresAccessor accessor) { _accessor = accessor; }
        public FailuresAccessor GetFailuresAccessor() => _accessor;
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Element }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    public class Selection
    {
        /// <summary>Host side: the elements the user will pick, in order.</summary>
        public Queue<Element> Picks { get; } = new Queue<Element>();
        public ICollection<ElementId> ElementIds { get; private set; } = new List<ElementId>();
        public void SetElementIds(ICollection<ElementId> ids) { ElementIds = ids; }
        /// <summary>The next queued element the filter allows.</summary>
        public Reference PickObject(ObjectType type, ISelectionFilter filter)
        {
            while (Picks.Count > 0)
            {
                var element = Picks.Dequeue();
                if (filter.AllowElement(element))
                    return new Reference(element.Id);
            }
            // Revit's PickObject waits for the user and throws
            // Autodesk.Revit.Exceptions.OperationCanceledException when the pick is cancelled,
            // while this stub throws InvalidOperationException once the queue is empty.
            throw new InvalidOperationException("Nothing left to pick.");
        }
        /// <summary>All queued elements the filter allows.</summary>
        public IList<Reference> PickObjects(ObjectType type, ISelectionFilter filter, string prompt)
        {
            var picked = Picks.Where(filter.AllowElement).Select(e => new Reference(e.Id)).ToList();
            Picks.Clear();
            return picked;
        }
    }
}

namespace Autodesk.Revit.UI
{
    public enum Result { Succeeded, Failed, Cancelled }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public class UIDocument
    {
        public UIDocument(Document document) { Document = document; }
        public Document Document { get; }
        public Selection.Selection Selection { get; } = new Selection.Selection();
    }

    public class UIApplication
    {
        public UIDocument ActiveUIDocument { get; set; }
        public ApplicationServices.Application Application { get; } = new ApplicationServices.Application();
    }

    public class ExternalCommandData
    {
        public UIApplication Application { get; set; }
    }

    public class ExternalEvent
    {
        private readonly IExternalEventHandler _handler;
        private ExternalEvent(IExternalEventHandler handler) { _handler = handler; }
        /// <summary>Host side: the application the handlers are run with.</summary>
        public static UIApplication HostApplication { get; set; }
        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler);
        /// <summary>
        /// Revit only queues the request and runs the handler later, when it is idle, and Raise
        /// returns an ExternalEventRequest; this stub calls the handler at once and returns
        /// nothing.
        /// </summary>
        public void Raise() => _handler.Execute(HostApplication);
    }

    public static class TaskDialog
    {
        /// <summary>What the last dialog showed: title and text.</summary>
        public static Tuple<string, string> LastShown { get; private set; }
        /// <summary>
        /// Revit shows a modal dialog and returns a TaskDialogResult; this stub shows nothing and
        /// only records the title and text.
        /// </summary>
        public static void Show(string title, string mainInstruction) { LastShown = Tuple.Create(title, mainInstruction); }
    }

    public class UIControlledApplication
    {
        public ApplicationServices.ControlledApplication ControlledApplication { get; } = new ApplicationServices.ControlledApplication();
        public RibbonPanel CreateRibbonPanel(string panelName) => new RibbonPanel { Name = panelName, Title = panelName };
    }

    public class RibbonPanel
    {
        public string Name { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// This stub ignores the button data and returns an empty PushButton, unlike Revit, which
        /// builds the button from it.
        /// </summary>
        public RibbonItem AddItem(PushButtonData data) => new PushButton();
        public void AddSeparator() { }
    }

    public class PushButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className)
        {
            Name = name; Text = text; AssemblyName = assemblyName; ClassName = className;
        }
        public string Name { get; }
        public string Text { get; }
        public string AssemblyName { get; }
        public string ClassName { get; }
    }

    public abstract class RibbonItem { }

    public class PushButton : RibbonItem
    {
        public string ToolTip { get; set; }
        public ImageSource LargeImage { get; set; }
        public ImageSource Image { get; set; }
    }
}
