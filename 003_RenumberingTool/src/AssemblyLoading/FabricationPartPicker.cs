/*
 * Builds lists of Revit fabrication parts in one of two ways: by letting the user pick elements
 * through a category-specific selection filter, or by collecting parts visible in the active view
 * whose type or family name contains a given text. SelectFabricationParts compares the caller's
 * filter value against strings read from the resource table to choose a branch. Each branch either
 * starts an interactive pick or calls GetPipeElementsByCategories with a name fragment and four
 * flags read from ResourceData. SelectByService stores its text in the static filter property
 * before the pick starts, and that value stays shared across all callers afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit;
namespace AssemblyLoading
{
	internal partial class FabricationPartPicker
	{
		/// <summary>
		/// Backing field for the static filter property, shared by every caller and never reset by
		/// this class.
		/// </summary>
		private static string m_strFilter;
		/// <summary>
		/// Returns an empty list when FilterValue matches none of the resource strings. When
		/// Specific is false, only the FabricationPart elements among the picked references are
		/// kept. When it is true, the parts come from the active-view collector and no pick
		/// happens. PickObjects throws when the user cancels, and nothing here catches it.
		/// </summary>
		public static IList<FabricationPart> SelectFabricationParts(Document doc, Selection sel, string FilterValue, bool Specific, string strMessage = "Please Select Element(s)")
		{
			// Starts empty so that an interactive pick can fill it from the references later on. A
			// Specific branch replaces it with the collector's list.
			IList<FabricationPart> fabricationPartLST = new List<FabricationPart>();
			// Stays empty when a Specific branch runs, so the reference loop further down adds
			// nothing to the collected list.
			IList<Reference> refList = new List<Reference>();
			// The checks are separate ifs and not else-ifs. If two resource strings were equal,
			// the later branch's assignment would replace the earlier result.
			if (FilterValue == StringResources.ReadString(1528))
			{
				if (Specific == false)
				{
					refList = sel.PickObjects(ObjectType.Element, new RenumberingTool.SelFilter.PipeFilter(), strMessage);
				}
				else
				{
					// Each branch passes four ResourceData integers to the collector, each turned
					// into a flag by testing it against zero. This decides which of the
					// deflection, tap, valve and variable tests apply to the parts found.
					fabricationPartLST = FabricationPartPicker.GetPipeElementsByCategories(doc, StringResources.ReadString(1549), ResourceData.ReadInt32(172) != 0, ResourceData.ReadInt32(176) != 0, ResourceData.ReadInt32(180) != 0, ResourceData.ReadInt32(184) != 0);
				}
			}
			if (FilterValue == StringResources.ReadString(1598))
			{
				if (Specific == false)
				{
					refList = sel.PickObjects(ObjectType.Element, new RenumberingTool.SelFilter.Pipe_Straight_Filter(), strMessage);
				}
				else
				{
					fabricationPartLST = FabricationPartPicker.GetPipeElementsByCategories(doc, StringResources.ReadString(1549), ResourceData.ReadInt32(192) != 0, ResourceData.ReadInt32(196) != 0, ResourceData.ReadInt32(200) != 0, ResourceData.ReadInt32(204) != 0);
				}
			}
			if (FilterValue == StringResources.ReadString(1639))
			{
				if (Specific == false)
				{
					refList = sel.PickObjects(ObjectType.Element, new RenumberingTool.SelFilter.Pipe_Fittings_Filter(), strMessage);
				}
				else
				{
					fabricationPartLST = FabricationPartPicker.GetPipeElementsByCategories(doc, StringResources.ReadString(1549), ResourceData.ReadInt32(212) != 0, ResourceData.ReadInt32(216) != 0, ResourceData.ReadInt32(220) != 0, ResourceData.ReadInt32(224) != 0);
				}
			}
			if (FilterValue == StringResources.ReadString(1680))
			{
				if (Specific == false)
				{
					refList = sel.PickObjects(ObjectType.Element, new RenumberingTool.SelFilter.Pipe_Tap_Filter(), strMessage);
				}
				else
				{
					fabricationPartLST = FabricationPartPicker.GetPipeElementsByCategories(doc, StringResources.ReadString(1549), ResourceData.ReadInt32(232) != 0, ResourceData.ReadInt32(236) != 0, ResourceData.ReadInt32(240) != 0, ResourceData.ReadInt32(244) != 0);
				}
			}
			if (FilterValue == StringResources.ReadString(1711))
			{
				if (Specific == false)
				{
					refList = sel.PickObjects(ObjectType.Element, new RenumberingTool.SelFilter.DuctFilter(), strMessage);
				}
				else
				{
					fabricationPartLST = FabricationPartPicker.GetPipeElementsByCategories(doc, StringResources.ReadString(1732), ResourceData.ReadInt32(252) != 0, ResourceData.ReadInt32(256) != 0, ResourceData.ReadInt32(260) != 0, ResourceData.ReadInt32(264) != 0);
				}
			}
			if (FilterValue == StringResources.ReadString(1781))
			{
				if (Specific == false)
				{
					refList = sel.PickObjects(ObjectType.Element, new RenumberingTool.SelFilter.Duct_Straight_Filter(), strMessage);
				}
				else
				{
					fabricationPartLST = FabricationPartPicker.GetPipeElementsByCategories(doc, StringResources.ReadString(1732), ResourceData.ReadInt32(272) != 0, ResourceData.ReadInt32(276) != 0, ResourceData.ReadInt32(280) != 0, ResourceData.ReadInt32(284) != 0);
				}
			}
			if (FilterValue == StringResources.ReadString(1822))
			{
				if (Specific == false)
				{
					refList = sel.PickObjects(ObjectType.Element, new RenumberingTool.SelFilter.Duct_Fittings_Filter(), strMessage);
				}
				else
				{
					fabricationPartLST = FabricationPartPicker.GetPipeElementsByCategories(doc, StringResources.ReadString(1732), ResourceData.ReadInt32(292) != 0, ResourceData.ReadInt32(296) != 0, ResourceData.ReadInt32(300) != 0, ResourceData.ReadInt32(304) != 0);
				}
			}
			if (FilterValue == StringResources.ReadString(1863))
			{
				if (Specific == false)
				{
					refList = sel.PickObjects(ObjectType.Element, new RenumberingTool.SelFilter.Duct_Tap_Filter(), strMessage);
				}
				else
				{
					fabricationPartLST = FabricationPartPicker.GetPipeElementsByCategories(doc, StringResources.ReadString(1732), ResourceData.ReadInt32(312) != 0, ResourceData.ReadInt32(316) != 0, ResourceData.ReadInt32(320) != 0, ResourceData.ReadInt32(324) != 0);
				}
			}
			if (FilterValue == StringResources.ReadString(1894))
			{
				if (Specific == false)
				{
					refList = sel.PickObjects(ObjectType.Element, new RenumberingTool.SelFilter.ContainmentFilter(), strMessage);
				}
				else
				{
					fabricationPartLST = FabricationPartPicker.GetPipeElementsByCategories(doc, StringResources.ReadString(1929), ResourceData.ReadInt32(332) != 0, ResourceData.ReadInt32(336) != 0, ResourceData.ReadInt32(340) != 0, ResourceData.ReadInt32(344) != 0);
				}
			}
			if (FilterValue == StringResources.ReadString(1984))
			{
				if (Specific == false)
				{
					refList = sel.PickObjects(ObjectType.Element, new RenumberingTool.SelFilter.Containment_Straight_Filter(), strMessage);
				}
				else
				{
					fabricationPartLST = FabricationPartPicker.GetPipeElementsByCategories(doc, StringResources.ReadString(1929), ResourceData.ReadInt32(352) != 0, ResourceData.ReadInt32(356) != 0, ResourceData.ReadInt32(360) != 0, ResourceData.ReadInt32(364) != 0);
				}
			}
			if (FilterValue == StringResources.ReadString(2039))
			{
				if (Specific == false)
				{
					refList = sel.PickObjects(ObjectType.Element, new RenumberingTool.SelFilter.Containment_Fittings_Filter(), strMessage);
				}
				else
				{
					fabricationPartLST = FabricationPartPicker.GetPipeElementsByCategories(doc, StringResources.ReadString(1929), ResourceData.ReadInt32(372) != 0, ResourceData.ReadInt32(376) != 0, ResourceData.ReadInt32(380) != 0, ResourceData.ReadInt32(384) != 0);
				}
			}
			if (FilterValue == StringResources.ReadString(2094))
			{
				if (Specific == false)
				{
					refList = sel.PickObjects(ObjectType.Element, new RenumberingTool.SelFilter.Containment_Tap_Filter(), strMessage);
				}
				else
				{
					fabricationPartLST = FabricationPartPicker.GetPipeElementsByCategories(doc, StringResources.ReadString(1929), ResourceData.ReadInt32(392) != 0, ResourceData.ReadInt32(396) != 0, ResourceData.ReadInt32(400) != 0, ResourceData.ReadInt32(404) != 0);
				}
			}
			if (FilterValue == StringResources.ReadString(2139))
			{
				if (Specific == false)
				{
					refList = sel.PickObjects(ObjectType.Element, new RenumberingTool.SelFilter.HangersFilter(), strMessage);
				}
				else
				{
					fabricationPartLST = FabricationPartPicker.GetPipeElementsByCategories(doc, StringResources.ReadString(2166), ResourceData.ReadInt32(412) != 0, ResourceData.ReadInt32(416) != 0, ResourceData.ReadInt32(420) != 0, ResourceData.ReadInt32(424) != 0);
				}
			}
			// This branch ignores Specific and always starts an interactive pick.
			if (FilterValue == StringResources.ReadString(2213))
			{
				refList = sel.PickObjects(ObjectType.Element, new RenumberingTool.SelFilter.ServiceElementsFilter(), strMessage);
			}
			if (FilterValue == StringResources.ReadString(2256))
			{
				if (Specific == false)
				{
					refList = sel.PickObjects(ObjectType.Element, new RenumberingTool.SelFilter.AllFilter(), strMessage);
				}
				else
				{
					fabricationPartLST = FabricationPartPicker.GetPipeElementsByCategories(doc, StringResources.ReadString(2271), ResourceData.ReadInt32(436) != 0, ResourceData.ReadInt32(440) != 0, ResourceData.ReadInt32(444) != 0, ResourceData.ReadInt32(448) != 0);
				}
			}
			// References that do not resolve to a FabricationPart, including ones whose element is
			// not found, are skipped without notice.
			if (refList.Count > 0 && refList != null)
			{
				foreach (Reference current in refList)
				{
					FabricationPart fabricationPart = doc.GetElement(current.ElementId) as FabricationPart;
					if (fabricationPart != null)
					{
						fabricationPartLST.Add(fabricationPart);
					}
				}
			}
			return fabricationPartLST;
		}
		/// <summary>
		/// Collects the FabricationPart elements in the active view whose model type name contains
		/// strValue, compared case-sensitively. It then keeps the parts that pass the tests enabled
		/// by the flags. If isDeflection, isTap and isValve are all true and isVariable is false,
		/// every collected part is returned. Otherwise each enabled flag adds its matches, and the
		/// Distinct call removes the duplicates that appear when a part meets more than one test.
		/// </summary>
		private static IList<FabricationPart> GetPipeElementsByCategories(Document doc, string strValue, bool isDeflection, bool isTap, bool isValve, bool isVariable)
		{
			ParameterValueProvider provider = new ParameterValueProvider(new ElementId(BuiltInParameter.ALL_MODEL_TYPE_NAME));
			FilterStringRuleEvaluator evaluator = new FilterStringContains();
			FilterRule rule = new FilterStringRule(provider, evaluator, strValue, true);
			IList<ElementFilter> andFilter = new List<ElementFilter>();
			andFilter.Add(new ElementParameterFilter(rule));
			// An OR over a single filter passes exactly the elements that the one parameter filter
			// passes.
			LogicalOrFilter f = new LogicalOrFilter(andFilter);
			// Scoped to doc.ActiveView, so parts hidden from or outside the current view are never
			// returned.
			ICollection<Element> elementsLST = new FilteredElementCollector(doc, doc.ActiveView.Id).OfClass(typeof(FabricationPart)).WherePasses(f).ToElements();
			IList<FabricationPart> source = new List<FabricationPart>();
			if (elementsLST != null)
			{
				foreach (FabricationPart part in elementsLST)
				{
					if (isDeflection && isTap && isValve && !isVariable)
					{
						source.Add(part);
					}
					else
					{
						if (isDeflection)
						{
							if (FabricationPartPicker.IsElementDeflection(part))
							{
								source.Add(part);
							}
						}
						// This adds parts for which IsElementDeflection is false. With
						// isDeflection and isTap both true and the other two flags false, every
						// part lands in exactly one of these two branches, so the result is all
						// collected parts.
						if (isTap && !FabricationPartPicker.IsElementDeflection(part))
						{
							source.Add(part);
						}
						if (isValve && FabricationPartPicker.IsElementValveByClass(part))
						{
							source.Add(part);
						}
						if (isVariable && FabricationPartPicker.IsElementVariable(part))
						{
							source.Add(part);
						}
					}
				}
			}
			// Distinct uses the default equality for FabricationPart, so a part added by both the
			// valve and the variable tests appears once.
			return source.Distinct().ToList();
		}
		/// <summary>
		/// Returns every FabricationPart in the active view whose family name contains FilterValue,
		/// compared case-sensitively, without any user interaction and without further tests. An
		/// empty or fully unmatched view gives an empty list.
		/// </summary>
		public static IList<FabricationPart> SelectFabricationPartsByValue(Document doc, string FilterValue, string strMessage = "Please Select Element(s)")
		{
			IList<FabricationPart> fabricationPartLST = new List<FabricationPart>();
			ParameterValueProvider provider = new ParameterValueProvider(new ElementId(BuiltInParameter.ELEM_FAMILY_NAME_PARAM));
			FilterStringRuleEvaluator evaluator = new FilterStringContains();
			FilterRule rule = new FilterStringRule(provider, evaluator, FilterValue, true);
			IList<ElementFilter> andFilter = new List<ElementFilter>();
			andFilter.Add(new ElementParameterFilter(rule));
			LogicalOrFilter f = new LogicalOrFilter(andFilter);
			ICollection<Element> elementsLST = new FilteredElementCollector(doc, doc.ActiveView.Id).OfClass(typeof(FabricationPart)).WherePasses(f).ToElements();
			if (elementsLST != null)
			{
				foreach (FabricationPart fabricationPart in elementsLST)
				{
					fabricationPartLST.Add(fabricationPart);
				}
			}
			return fabricationPartLST;
		}
		/// <summary>
		/// Interactive pick through the ByService selection filter, returning raw references rather
		/// than parts. The caller must resolve these to elements itself.
		/// </summary>
		public static IList<Reference> SelectByService(Selection sel, string strValue, string strMessage = "Please Select Element(s)")
		{
			// Written before the ByService filter is built and the pick begins, so anything
			// reading filter during the pick sees strValue. The value remains set for later calls.
			FabricationPartPicker.filter = strValue;
			ISelectionFilter customSelectionFilter = new RenumberingTool.ByService();
			return sel.PickObjects(ObjectType.Element, customSelectionFilter, strMessage);
		}
		/// <summary>
		/// Static property over m_strFilter; one value is shared by the whole application domain,
		/// not held per selection.
		/// </summary>
		public static string filter
		{
			get
			{
				return FabricationPartPicker.m_strFilter;
			}
			set
			{
				FabricationPartPicker.m_strFilter = value;
			}
		}
	}
}
