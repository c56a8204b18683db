#pragma warning disable
namespace AssemblyLoading
{
    sealed class FabricationPartHolder022
    {
        internal static System.Collections.Generic.List<Autodesk.Revit.DB.FabricationPart> FabricationParts;
    }
    sealed class CallbackHolder055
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
