using Autodesk.Revit.DB;

namespace RenumberingTool
{
    /// <summary>The names of the categories the selection filters allow</summary>
    public static class CAT
    {
        public const string PipeCurve = "MEP Fabrication Pipework";
        public const string DuctCurve = "MEP Fabrication Ductwork";
        public const string CableTrayConduit = "MEP Fabrication Containment";
        public const string PipeHanger = "MEP Fabrication Hangers";
        public const string PlaceHolderPipe = "Pipe Placeholders";
    }

    public static class Utils
    {
        /// <summary>The element's name as shown in the model; null for an element without a category</summary>
        public static string GetDisplayName(Element e)
        {
            return e.Category != null ? e.Name : null;
        }

        public static Category GetCategory(Element e)
        {
            return e.Category;
        }

        public static string GetCategoryName(Category category)
        {
            return category?.Name;
        }

        public static FabricationPart GetFabricationPart(Element e)
        {
            return e as FabricationPart;
        }
    }
}
