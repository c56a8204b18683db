/*
 * Restricts interactive picking to elements whose Mark parameter equals the letter held in
 * FabricationPartPicker.filter; uncategorized elements and any reference pass on a nonzero element
 * id.
 */
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using AssemblyLoading;

namespace RenumberingTool
{
    public class ByService : ISelectionFilter
    {
        public bool AllowElement(Element e)
        {
            var serviceLetter = FabricationPartPicker.filter;

            if (e.Category != null)
            {
                // The null-conditional chain with == true makes a missing Mark parameter or a null
                // string count as a rejection instead of throwing.
                return e.get_Parameter(BuiltInParameter.ALL_MODEL_MARK)?.AsString()?.Equals(serviceLetter) == true;
            }
            else
            {
                return e.Id.IntegerValue != 0;
            }
        }

        public bool AllowReference(Reference r, XYZ p)
        {
            return r.ElementId.IntegerValue != 0;
        }
    }
}
