using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Talnelia.Tests.Renumbering
{
    /// <summary>A stand-in Revit document with its project information, open in a UIApplication</summary>
    internal class Model
    {
        /// <summary>
        /// Doc holds every element a test adds, and the constructor connects UiApp to it.
        /// </summary>
        public readonly Document Doc = new Document();
        public readonly UIApplication UiApp = new UIApplication();

        public Model()
        {
            UiApp.ActiveUIDocument = new UIDocument(Doc);
            // Every model has a project-information element, so filters that accept it see it in
            // every test.
            Doc.Add(new Element { Name = "Project Information", Category = new Category(BuiltInCategory.OST_ProjectInformation, "Project Information") });
        }

        public Autodesk.Revit.UI.Selection.Selection Selection => UiApp.ActiveUIDocument.Selection;

        public static readonly Category Pipework = new Category(BuiltInCategory.OST_FabricationPipework, "MEP Fabrication Pipework");
        public static readonly Category Ductwork = new Category(BuiltInCategory.OST_FabricationDuctwork, "MEP Fabrication Ductwork");

        /// <summary>A part with its mark and family, its type name naming its category</summary>
        public FabricationPart Part(string name, Category category, string kind, string mark, string family)
        {
            var part = new FabricationPart { Name = name, Category = category, Kind = kind };
            // Parameters are keyed by the BuiltInParameter name, and a null mark still creates a
            // Mark parameter that holds null.
            part.Parameters[BuiltInParameter.ALL_MODEL_MARK.ToString()] = new Parameter(mark);
            // The type name is the category name followed by the part name, for example "MEP
            // Fabrication Pipework pipe straight".
            part.Parameters[BuiltInParameter.ALL_MODEL_TYPE_NAME.ToString()] = new Parameter(category.Name + " " + name);
            part.Parameters[BuiltInParameter.ELEM_FAMILY_NAME_PARAM.ToString()] = new Parameter(family);
            return Doc.Add(part);
        }

        public Element Get(Reference r) => Doc.GetElement(r.ElementId);

        /// <summary>
        /// An ordinal sort makes the order fixed and puts upper case first, so "Project
        /// Information" comes before "duct elbow".
        /// </summary>
        public string[] Names(IEnumerable<Element> elements) => elements.Select(e => e.Name).OrderBy(n => n, System.StringComparer.Ordinal).ToArray();
    }
}
