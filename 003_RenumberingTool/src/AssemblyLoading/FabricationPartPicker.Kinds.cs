using System.Collections.Generic;
using Autodesk.Revit.DB;
using RenumberingTool;

namespace AssemblyLoading
{
	internal partial class FabricationPartPicker
	{
		/// <summary>A tap or bend: it turns the run</summary>
		private static bool IsElementDeflection(FabricationPart part)
		{
			return part.IsTapOrBend();
		}
		/// <summary>A fitting, by its kind of part</summary>
		private static bool IsElementValveByClass(FabricationPart part)
		{
			return part.IsFitting();
		}
		/// <summary>A straight: its length varies</summary>
		private static bool IsElementVariable(FabricationPart part)
		{
			return part.IsStraight();
		}
	}

	/// <summary>The picker's strings at the offsets it reads: the filter names, and the type-name fragment of each category</summary>
	internal static class StringResources
	{
		private static readonly Dictionary<int, string> Strings = new Dictionary<int, string>
		{
			{ 1528, "PipeFilter" }, { 1549, CAT.PipeCurve }, { 1598, "Pipe_Straight_Filter" }, { 1639, "Pipe_Fittings_Filter" }, { 1680, "Pipe_Tap_Filter" },
			{ 1711, "DuctFilter" }, { 1732, CAT.DuctCurve }, { 1781, "Duct_Straight_Filter" }, { 1822, "Duct_Fittings_Filter" }, { 1863, "Duct_Tap_Filter" },
			{ 1894, "ContainmentFilter" }, { 1929, CAT.CableTrayConduit }, { 1984, "Containment_Straight_Filter" }, { 2039, "Containment_Fittings_Filter" }, { 2094, "Containment_Tap_Filter" },
			{ 2139, "HangersFilter" }, { 2166, CAT.PipeHanger }, { 2213, "ServiceElementsFilter" }, { 2256, "AllFilter" }, { 2271, "MEP Fabrication" },
		};
		/// <summary>
		/// Any offset not listed in Strings throws KeyNotFoundException.
		/// </summary>
		public static string ReadString(int offset)
		{
			return Strings[offset];
		}
	}

	/// <summary>The picker's flags (deflection, tap, valve, variable) at the offsets it reads: four for each filter, from 172 in steps of 20, the All filter's at 436</summary>
	internal static class ResourceData
	{
		/// <summary>
		/// All's pattern (1, 1, 1, 0) is the one GetPipeElementsByCategories reads as keeping every
		/// collected part unchecked.
		/// </summary>
		private static readonly int[] All = { 1, 1, 1, 0 }, Straight = { 0, 0, 0, 1 }, Fittings = { 0, 0, 1, 0 }, Tap = { 1, 0, 0, 0 };
		private static readonly int[][] ByFilter = { All, Straight, Fittings, Tap };
		/// <summary>
		/// Offsets must be at least 172. Offset 212: (212 - 172) / 20 = 2 picks Fittings, and (40 %
		/// 20) / 4 = 0 picks its first flag. The % 4 repeats All, Straight, Fittings, Tap for pipe,
		/// duct and containment, so the hanger offsets 412-424 land on All. Offset 444 reads
		/// All[2].
		/// </summary>
		public static int ReadInt32(int offset)
		{
			if (offset >= 436)
			{
				return All[(offset - 436) / 4];
			}
			return ByFilter[(offset - 172) / 20 % 4][(offset - 172) % 20 / 4];
		}
	}
}
