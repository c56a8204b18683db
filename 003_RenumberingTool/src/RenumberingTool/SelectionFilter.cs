/*
 * Revit selection filters that limit interactive picking to fabrication elements, grouped by pipe,
 * duct, containment, hanger and service-element categories. Revit calls AllowElement for each
 * candidate element while the user picks, and AllowReference for each picked reference. Each
 * AllowElement first requires Utils.GetDisplayName to return a non-null name, then compares the
 * element's category name with a CAT constant. The straight, fitting and tap variants go one step
 * further and test the element's fabrication part shape, so a pick can be narrowed from a whole
 * category to one part kind.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace RenumberingTool
{
  /// <summary>
  /// Serves only as a container, so callers create filters as, for example, new
  /// SelFilter.PipeFilter() and pass them to a pick call.
  /// </summary>
  public static class SelFilter
  {
    /// <summary>
    /// Broadest filter: it applies no category test.
    /// </summary>
    public class AllFilter : ISelectionFilter
    {  
       public  AllFilter()
       {

       }

      /// <summary>
      /// Accepts any element for which a display name can be resolved; elements that yield null are
      /// rejected.
      /// </summary>
      public bool AllowElement(Element e)
      {
        return (Utils.GetDisplayName(e)!=null);
      }

      /// <summary>
      /// Returns true for any reference, so only AllowElement decides what can be picked.
      /// </summary>
      public bool AllowReference(Reference r, XYZ p)
      {
        return true;
      }
    }
    /// <summary>
    /// Accepts every fabrication pipework part, whatever its shape.
    /// </summary>
    public class PipeFilter : ISelectionFilter
    {
      const BuiltInCategory _cat = BuiltInCategory.OST_FabricationPipework;
      public PipeFilter()
      {

      }

      /// <summary>
      /// Both conditions must hold; the &amp;&amp; stops before the category lookup when there is
      /// no display name.
      /// </summary>
      public bool AllowElement(Element e)
      {
        return (Utils.GetDisplayName(e) != null &&
               Utils.GetCategoryName(Utils.GetCategory(e)) == CAT.PipeCurve);
      }

      public bool AllowReference(Reference r, XYZ p)
      {
        return true;
      }
    }
    /// <summary>
    /// Narrows PipeFilter to straight lengths.
    /// </summary>
    public class Pipe_Straight_Filter : ISelectionFilter
    {
      const BuiltInCategory _cat = BuiltInCategory.OST_FabricationPipework;
      public Pipe_Straight_Filter()
      {

      }

      /// <summary>
      /// The name and category checks mirror PipeFilter. The part's IsStraight result is used only
      /// when both checks pass; otherwise the element is rejected.
      /// </summary>
      public bool AllowElement(Element e)
      {
        // The fabrication part is looked up before the name and category checks, so this lookup
        // runs for every hovered element.
        var fabp = Utils.GetFabricationPart(e);
        if (Utils.GetDisplayName(e) != null)
        {
          if (Utils.GetCategoryName(Utils.GetCategory(e)) == CAT.PipeCurve)
          {
            return fabp.IsStraight();
          }
        }
        return false;
      }
      public bool AllowReference(Reference r, XYZ p)
      {
        return true;
      }
    }
    /// <summary>
    /// Narrows PipeFilter to fittings.
    /// </summary>
    public class Pipe_Fittings_Filter : ISelectionFilter
    {
      const BuiltInCategory _cat = BuiltInCategory.OST_FabricationPipework;
      public Pipe_Fittings_Filter()
      {

      }

      public bool AllowElement(Element e)
      {
        var fabp = Utils.GetFabricationPart(e);
        if (Utils.GetDisplayName(e) != null)
        {
          if (Utils.GetCategoryName(Utils.GetCategory(e)) == CAT.PipeCurve)
          {
            // Yields true only when IsFitting() reports true; any other result falls through as a
            // rejection.
            return fabp.IsFitting() == true;
          }
        }
        return false;
      }
      public bool AllowReference(Reference r, XYZ p)
      {
        return true;
      }
    }
    /// <summary>
    /// Narrows PipeFilter to parts that IsTapOrBend reports as taps or bends.
    /// </summary>
    public class Pipe_Tap_Filter : ISelectionFilter
    {
      const BuiltInCategory _cat = BuiltInCategory.OST_FabricationPipework;
      public Pipe_Tap_Filter()
      {

      }

      public bool AllowElement(Element e)
      {
        var fabp = Utils.GetFabricationPart(e);
        if (Utils.GetDisplayName(e) != null)
        {
          if (Utils.GetCategoryName(Utils.GetCategory(e)) == CAT.PipeCurve)
          {
            return fabp.IsTapOrBend();
          }
        }
        return false;
      }
      public bool AllowReference(Reference r, XYZ p)
      {
        return true;
      }
    }

    /// <summary>
    /// Duct counterpart of PipeFilter; it matches on CAT.DuctCurve instead of CAT.PipeCurve.
    /// </summary>
    public class DuctFilter : ISelectionFilter
    {
      const BuiltInCategory _cat = BuiltInCategory.OST_FabricationDuctwork;
      public DuctFilter()
      {

      }

      /// <summary>
      /// An element passes when it has a display name and its category name equals CAT.DuctCurve.
      /// </summary>
      public bool AllowElement(Element e)
      {
        return Utils.GetDisplayName(e) != null &&
               Utils.GetCategoryName(Utils.GetCategory(e)) == CAT.DuctCurve;
      }

      public bool AllowReference(Reference r, XYZ p)
      {
        return true;
      }
    }
    /// <summary>
    /// Duct counterpart of Pipe_Straight_Filter, gated on CAT.DuctCurve.
    /// </summary>
    public class Duct_Straight_Filter : ISelectionFilter
    {
      const BuiltInCategory _cat = BuiltInCategory.OST_FabricationDuctwork;
      public Duct_Straight_Filter()
      {

      }

      public bool AllowElement(Element e)
      {
        var fabp = Utils.GetFabricationPart(e);
        if (Utils.GetDisplayName(e) != null)
        {
          if (Utils.GetCategoryName(Utils.GetCategory(e)) == CAT.DuctCurve)
          {
            return fabp.IsStraight();
          }
        }
        return false;
      }
      public bool AllowReference(Reference r, XYZ p)
      {
        return true;
      }
    }
    /// <summary>
    /// Duct counterpart of Pipe_Fittings_Filter; a fitting is accepted only when IsFitting() is
    /// true.
    /// </summary>
    public class Duct_Fittings_Filter : ISelectionFilter
    {
      const BuiltInCategory _cat = BuiltInCategory.OST_FabricationDuctwork;
      public Duct_Fittings_Filter()
      {

      }

      public bool AllowElement(Element e)
      {
        var fabp = Utils.GetFabricationPart(e);
        if (Utils.GetDisplayName(e) != null)
        {
          if (Utils.GetCategoryName(Utils.GetCategory(e)) == CAT.DuctCurve)
          {
            return fabp.IsFitting() == true;
          }
        }
        return false;
      }
      public bool AllowReference(Reference r, XYZ p)
      {
        return true;
      }
    }
    /// <summary>
    /// Duct counterpart of Pipe_Tap_Filter; it accepts taps and bends alike.
    /// </summary>
    public class Duct_Tap_Filter : ISelectionFilter
    {
      const BuiltInCategory _cat = BuiltInCategory.OST_FabricationDuctwork;
      public Duct_Tap_Filter()
      {

      }

      public bool AllowElement(Element e)
      {
        var fabp = Utils.GetFabricationPart(e);
        if (Utils.GetDisplayName(e) != null)
        {
          if (Utils.GetCategoryName(Utils.GetCategory(e)) == CAT.DuctCurve)
          {
            return fabp.IsTapOrBend();
          }
        }
        return false;
      }
      public bool AllowReference(Reference r, XYZ p)
      {
        return true;
      }
    }

    /// <summary>
    /// Containment counterpart of PipeFilter, matching CAT.CableTrayConduit.
    /// </summary>
    public class ContainmentFilter : ISelectionFilter
    {
      const BuiltInCategory _cat = BuiltInCategory.OST_FabricationContainment;
      public ContainmentFilter()
      {

      }

      /// <summary>
      /// Cable tray and conduit share one category name here, so this filter cannot tell the two
      /// apart.
      /// </summary>
      public bool AllowElement(Element e)
      {
        return Utils.GetDisplayName(e) != null &&
               Utils.GetCategoryName(Utils.GetCategory(e)) == CAT.CableTrayConduit;
      }

      public bool AllowReference(Reference r, XYZ p)
      {
        return true;
      }
    }
    /// <summary>
    /// Straight containment lengths only; this uses the same three-step check as the pipe and duct
    /// straight filters.
    /// </summary>
    public class Containment_Straight_Filter : ISelectionFilter
    {
      const BuiltInCategory _cat = BuiltInCategory.OST_FabricationContainment;
      public Containment_Straight_Filter()
      {

      }

      public bool AllowElement(Element e)
      {
        var fabp = Utils.GetFabricationPart(e);
        if (Utils.GetDisplayName(e) != null)
        {
          if (Utils.GetCategoryName(Utils.GetCategory(e)) == CAT.CableTrayConduit)
          {
            return fabp.IsStraight();
          }
        }
        return false;
      }
      public bool AllowReference(Reference r, XYZ p)
      {
        return true;
      }
    }
    /// <summary>
    /// Containment fittings only; a fabrication part is required in the same way as in the other
    /// fitting filters.
    /// </summary>
    public class Containment_Fittings_Filter : ISelectionFilter
    {
      const BuiltInCategory _cat = BuiltInCategory.OST_FabricationContainment;
      public Containment_Fittings_Filter()
      {

      }

      public bool AllowElement(Element e)
      {
        var fabp = Utils.GetFabricationPart(e);
        if (Utils.GetDisplayName(e) != null)
        {
          if (Utils.GetCategoryName(Utils.GetCategory(e)) == CAT.CableTrayConduit)
          {
            return fabp.IsFitting() == true;
          }
        }
        return false;
      }
      public bool AllowReference(Reference r, XYZ p)
      {
        return true;
      }
    }
    /// <summary>
    /// Containment taps and bends only.
    /// </summary>
    public class Containment_Tap_Filter : ISelectionFilter
    {
      const BuiltInCategory _cat = BuiltInCategory.OST_FabricationContainment;
      public Containment_Tap_Filter()
      {

      }

      public bool AllowElement(Element e)
      {
        var fabp = Utils.GetFabricationPart(e);
        if (Utils.GetDisplayName(e) != null)
        {
          if (Utils.GetCategoryName(Utils.GetCategory(e)) == CAT.CableTrayConduit)
          {
            return fabp.IsTapOrBend();
          }
        }
        return false;
      }
      public bool AllowReference(Reference r, XYZ p)
      {
        return true;
      }
    }

    /// <summary>
    /// Accepts elements whose category name equals CAT.PipeHanger; it has no shape test.
    /// </summary>
    public class HangersFilter : ISelectionFilter
    {
      const BuiltInCategory _cat = BuiltInCategory.OST_FabricationHangers;
      public HangersFilter()
      {

      }

      public bool AllowElement(Element e)
      {
        return Utils.GetDisplayName(e) != null &&
               Utils.GetCategoryName(Utils.GetCategory(e)) == CAT.PipeHanger;
      }

      public bool AllowReference(Reference r, XYZ p)
      {
        return true;
      }
    }
    /// <summary>
    /// Accepts elements whose category name equals CAT.PlaceHolderPipe.
    /// </summary>
    public class ServiceElementsFilter : ISelectionFilter
    {
      const BuiltInCategory _cat = (BuiltInCategory)(-2008195);
      public ServiceElementsFilter()
      {

      }

      /// <summary>
      /// As in the other category filters, the display-name check runs first and short-circuits the
      /// category comparison.
      /// </summary>
      public bool AllowElement(Element e)
      {
        return Utils.GetDisplayName(e) != null &&
               Utils.GetCategoryName(Utils.GetCategory(e)) == CAT.PlaceHolderPipe;
      }

      public bool AllowReference(Reference r, XYZ p)
      {
        return true;
      }
    }
  }
}
