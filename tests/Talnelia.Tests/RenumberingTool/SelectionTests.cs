using System.Linq;
using AssemblyLoading;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using RenumberingTool;
using Xunit;

namespace Talnelia.Tests.Renumbering
{
    public class SelectionTests
    {
        /// <summary>
        /// Each test gets its own model: five parts across the two categories, plus one element
        /// without a category.
        /// </summary>
        private readonly Model _m = new Model();

        public SelectionTests()
        {
            _m.Part("pipe straight", Model.Pipework, "Straight", "A", "Pipe Run");
            _m.Part("pipe elbow", Model.Pipework, "Fitting", "B", "Pipe Elbow");
            _m.Part("pipe tap", Model.Pipework, "TapOrBend", "A", "Pipe Tap");
            _m.Part("duct straight", Model.Ductwork, "Straight", "A", "Duct Run");
            _m.Part("duct elbow", Model.Ductwork, "Fitting", "B", "Duct Elbow");
            _m.Doc.Add(new Element { Name = "no category" });
        }

        private void QueueAll()
        {
            // Active View and Project Information are skipped, so the picks hold only the parts
            // and the element without a category.
            foreach (var e in _m.Doc.Elements.Where(e => e.Name != "Active View" && e.Name != "Project Information"))
                _m.Selection.Picks.Enqueue(e);
        }

        [Theory]
        [InlineData(typeof(SelFilter.AllFilter), "Project Information,duct elbow,duct straight,pipe elbow,pipe straight,pipe tap")]
        [InlineData(typeof(SelFilter.PipeFilter), "pipe elbow,pipe straight,pipe tap")]
        [InlineData(typeof(SelFilter.Pipe_Straight_Filter), "pipe straight")]
        [InlineData(typeof(SelFilter.Pipe_Fittings_Filter), "pipe elbow")]
        [InlineData(typeof(SelFilter.Pipe_Tap_Filter), "pipe tap")]
        public void Selection_filters_allow_their_category_and_kind_of_part(System.Type filter, string allowed)
        {
            var f = (ISelectionFilter)System.Activator.CreateInstance(filter);
            Assert.Equal(allowed, string.Join(",", _m.Names(_m.Doc.Elements.Where(f.AllowElement))));
        }

        [Fact]
        public void By_service_picks_the_parts_marked_with_the_service()
        {
            // These two parts lack a mark: one holds a null Mark and the other has no Mark
            // parameter at all. Neither may be picked.
            _m.Part("unmarked", Model.Pipework, "Straight", null, "Pipe Run");
            _m.Doc.Add(new FabricationPart { Name = "no mark parameter", Category = Model.Pipework });
            QueueAll();
            var picked = FabricationPartPicker.SelectByService(_m.Selection, "A").Select(_m.Get);
            Assert.Equal(new[] { "duct straight", "no category", "pipe straight", "pipe tap" }, _m.Names(picked));
        }

        [Theory]
        [InlineData("PipeFilter", "pipe elbow,pipe straight,pipe tap")]
        [InlineData("Pipe_Straight_Filter", "pipe straight")]
        [InlineData("Pipe_Fittings_Filter", "pipe elbow")]
        [InlineData("Pipe_Tap_Filter", "pipe tap")]
        [InlineData("Duct_Straight_Filter", "duct straight")]
        [InlineData("AllFilter", "duct elbow,duct straight,pipe elbow,pipe straight,pipe tap")]
        public void Specific_selection_takes_the_categorys_parts_in_the_view(string filterValue, string expected)
        {
            var parts = FabricationPartPicker.SelectFabricationParts(_m.Doc, _m.Selection, filterValue, true);
            Assert.Equal(expected, string.Join(",", _m.Names(parts)));
        }

        [Fact]
        public void Picked_selection_keeps_the_fabrication_parts_the_filter_allows()
        {
            QueueAll();
            // With false, the queued picks are read instead of the view, and only the duct parts
            // pass.
            var parts = FabricationPartPicker.SelectFabricationParts(_m.Doc, _m.Selection, "DuctFilter", false);
            Assert.Equal(new[] { "duct elbow", "duct straight" }, _m.Names(parts));
        }

        [Fact]
        public void By_value_takes_the_parts_whose_family_holds_the_value()
        {
            // The match is made on the family name, so "Pipe Elbow" and "Duct Elbow" count but
            // part names do not.
            Assert.Equal(new[] { "duct elbow", "pipe elbow" }, _m.Names(FabricationPartPicker.SelectFabricationPartsByValue(_m.Doc, "Elbow")));
        }
    }
}
