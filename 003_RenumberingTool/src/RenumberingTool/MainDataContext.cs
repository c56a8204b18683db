using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using static RenumberingTool.RenumberTool;

namespace RenumberingTool
{
    internal static class MainDataContext
    {
        /// <summary>One row a selected element: its id, name, number group and the fields compared</summary>
        public static void LoadSelectedElementsDataGrid(DataGrid grid, List<XParameterGroup> selectedElements)
        {
            grid.ItemsSource = selectedElements.Select(g => new
            {
                Id = g.Element.Id.IntegerValue,
                g.Element.Name,
                Group = g.ID,
                Fields = string.Join(", ", g.KeytoCompare.Select(k => k.Item1 + " = " + k.Item2?.AsString()))
            }).ToList();
        }
    }
}
