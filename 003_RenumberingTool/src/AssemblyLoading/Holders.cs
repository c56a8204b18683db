/*
 * Four sealed classes each hold one internal static field, sharing a fabrication part list, a
 * property-changed callback, a renumber tool and an input element across the assembly.
 */
#pragma warning disable
namespace AssemblyLoading
{
    sealed class FabricationPartHolder
    {
        /// <summary>
        /// Like the other fields, this is null until assigned, so readers must check it first.
        /// </summary>
        internal static System.Collections.Generic.List<Autodesk.Revit.DB.FabricationPart> FabricationParts;
    }
    sealed class CallbackHolder
    {
        internal static System.Windows.PropertyChangedCallback ChangeCallback;
    }
    sealed class RenumberToolHolder
    {
        internal static RenumberingTool.RenumberTool Tool;
    }
    sealed class InputElementHolder
    {
        internal static System.Windows.IInputElement Element;
    }
}
