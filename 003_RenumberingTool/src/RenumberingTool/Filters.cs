using System;

namespace RenumberingTool
{
    /// <summary>A parameter to filter or compare by, with its check box</summary>
    public class ParameterFilter
    {
        public string Name { get; set; }
        public string ID { get; set; }
        public bool IsChecked { get; set; }
    }

    /// <summary>A fabrication service to renumber, with its check box</summary>
    public class ServiceFilter : ParameterFilter { }

    /// <summary>A start number kept in the document's storage under a filter's id</summary>
    public class SchemaFilternum
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>Tells the window that the external event has finished renumbering</summary>
    public static class FinishedEventHander
    {
        public static event EventHandler Event;

        public static void RaiseEvent(object sender, FinishedEventArg e)
        {
            Event?.Invoke(sender, e);
        }
    }

    public class FinishedEventArg : EventArgs { }
}
