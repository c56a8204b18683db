// A plain stand-in for Revit's API (Autodesk Revit, a CAD host that is not rebuilt here): only the
// Autodesk.Revit.DB types and members the RenumberingTool add-in calls, written from those calls, with
// in-memory behaviour: a document holding elements and their parameters and its fabrication services,
// transactions that start and commit, and collectors that filter the document's elements.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory { OST_ProjectInformation, OST_FabricationPipework, OST_FabricationDuctwork, OST_FabricationContainment, OST_FabricationHangers }

    /// <summary>The built-in parameters the add-in names; an element's parameter is kept under the member's name.</summary>
    public enum BuiltInParameter
    {
        ALL_MODEL_MARK, ALL_MODEL_TYPE_MARK, ALL_MODEL_TYPE_NAME, ELEM_FAMILY_NAME_PARAM, ALL_MODEL_INSTANCE_COMMENTS,
        FABRICATION_TYPE_SEQUENCE, FABRICATION_PART_CLASSIFICATION, FABRICATION_PART_SERIAL, FABRICATION_PART_OTHER,
        FABRICATION_PART_AREA_ID, FABRICATION_PART_AREA, FABRICATION_PART_SHEET, FABRICATION_SERVICE_NAME, FABRICATION_PART_STATUS,
        FABRICATION_PART_PO_NUMBER, FABRICATION_PART_NOTES, FABRICATION_PART_SPOOL, FABRICATION_PART_TEXT, FABRICATION_PART_INSULATION
    }

    public enum TransactionStatus { Started, Committed }
    public enum TemporaryViewMode { TemporaryHideIsolate }
    public enum TagMode { TM_ADDBY_CATEGORY }
    public enum TagOrientation { Horizontal }
    public enum ConnectorProfileType { Round }

    public class ElementId
    {
        public ElementId(int id) { IntegerValue = id; }
        /// <summary>
        /// Here the id is the member's position in this enum, counting from 0. In Revit, built-in
        /// parameter ids are negative.
        /// </summary>
        public ElementId(BuiltInParameter parameter) : this((int)parameter) { }
        public int IntegerValue { get; }
        public override bool Equals(object obj) => (obj as ElementId)?.IntegerValue == IntegerValue;
        public override int GetHashCode() => IntegerValue;
    }

    public class Category
    {
        public Category(BuiltInCategory builtInCategory, string name) { BuiltInCategory = builtInCategory; Name = name; }
        public BuiltInCategory BuiltInCategory { get; }
        public string Name { get; }
    }

    public class Parameter
    {
        private string _value;
        public Parameter(string value = null) { _value = value; }
        public string AsString() => _value;
        /// <summary>
        /// Always succeeds here, with no check. In Revit, setting a value outside a transaction
        /// throws, and a read-only parameter can't be set.
        /// </summary>
        public bool Set(string value) { _value = value; return true; }
    }

    public class Element
    {
        private readonly Dictionary<Guid, Entity> _entities = new Dictionary<Guid, Entity>();
        public ElementId Id { get; set; } = new ElementId(0);
        public string Name { get; set; }
        public Category Category { get; set; }
        public ElementId TypeId { get; set; }
        public BoundingBoxXYZ BoundingBox { get; set; } = new BoundingBoxXYZ();
        /// <summary>The element's parameters by name; a built-in parameter under its enum name.</summary>
        public Dictionary<string, Parameter> Parameters { get; } = new Dictionary<string, Parameter>();

        public Parameter LookupParameter(string name) => Parameters.TryGetValue(name, out var p) ? p : null;
        public Parameter get_Parameter(BuiltInParameter parameter) => LookupParameter(parameter.ToString());
        public ElementId GetTypeId() => TypeId;
        /// <summary>
        /// The view is ignored, and the box is never null unless it was set so. Revit gives null
        /// when the element has no box in the view.
        /// </summary>
        public BoundingBoxXYZ get_BoundingBox(View view) => BoundingBox;
        public IList<Guid> GetEntitySchemaGuids() => _entities.Keys.ToList();
        public Entity GetEntity(Schema schema) => _entities.TryGetValue(schema.GUID, out var e) ? e : new Entity(schema);
        public void SetEntity(Entity entity) => _entities[entity.Schema.GUID] = entity;
    }

    public class ElementType : Element { }
    public class IndependentTag : Element { public Element Tagged { get; set; } }

    /// <summary>A service of the fabrication configuration; not an element of the document.</summary>
    public class FabricationService
    {
        public string Name { get; set; }
        public int ServiceId { get; set; }
    }

    public class FabricationConfiguration
    {
        /// <summary>Host side: the services loaded into the document's configuration.</summary>
        public List<FabricationService> Services { get; } = new List<FabricationService>();
        public static FabricationConfiguration GetFabricationConfiguration(Document doc) => doc.FabricationConfiguration;
        public IList<FabricationService> GetAllLoadedServices() => Services.ToList();
    }

    public class FabricationPart : Element
    {
        public string ServiceName { get; set; }
        /// <summary>"Straight", "Fitting" or "TapOrBend"</summary>
        public string Kind { get; set; }
        public bool HasInsulation { get; set; }
        public ConnectorManager ConnectorManager { get; } = new ConnectorManager();
        public bool IsStraight() => Kind == "Straight";
        public bool IsFitting() => Kind == "Fitting";
        public bool IsTapOrBend() => Kind == "TapOrBend";
    }

    public class Connector { public ConnectorProfileType Shape { get; set; } }
    public class ConnectorSet : List<Connector> { public int Size => Count; }
    public class ConnectorManager
    {
        public ConnectorSet Connectors { get; } = new ConnectorSet();
        public Connector Lookup(int index) => Connectors[index];
    }

    public class View : Element
    {
        public ICollection<ElementId> IsolatedElementIds { get; private set; }
        public void IsolateElementsTemporary(ICollection<ElementId> ids) { IsolatedElementIds = ids; }
        public void DisableTemporaryViewMode(TemporaryViewMode mode) { IsolatedElementIds = null; }
    }

    public class XYZ
    {
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator *(double k, XYZ a) => new XYZ(k * a.X, k * a.Y, k * a.Z);
    }

    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; } = new XYZ(0, 0, 0);
        public XYZ Max { get; set; } = new XYZ(0, 0, 0);
    }

    public class Reference
    {
        public Reference(ElementId id) { ElementId = id; }
        public ElementId ElementId { get; }
    }

    public class ElementSet { }

    public class Document
    {
        public Document() { ActiveView = Add(new View { Name = "Active View" }); Create = new DocumentCreation(this); }
        public List<Element> Elements { get; } = new List<Element>();
        public View ActiveView { get; set; }
        public DocumentCreation Create { get; }
        /// <summary>Host side: the document's fabrication configuration.</summary>
        public FabricationConfiguration FabricationConfiguration { get; } = new FabricationConfiguration();
        /// <summary>Host side: puts an element in the document under the next id.</summary>
        public T Add<T>(T element) where T : Element
        {
            element.Id = new ElementId(Elements.Count + 1);
            Elements.Add(element);
            return element;
        }
        public Element GetElement(ElementId id) => Elements.FirstOrDefault(e => e.Id.Equals(id));
    }

    public class DocumentCreation
    {
        private readonly Document _doc;
        internal DocumentCreation(Document doc) { _doc = doc; }
        /// <summary>
        /// View, leader, mode and orientation are ignored here: the tag only records the element
        /// and a zero-size box at the location.
        /// </summary>
        public IndependentTag NewTag(View view, Element element, bool addLeader, TagMode mode, TagOrientation orientation, XYZ location)
            => _doc.Add(new IndependentTag { Tagged = element, BoundingBox = new BoundingBoxXYZ { Min = location, Max = location } });
    }

    public class Transaction : IDisposable
    {
        public Transaction(Document doc) { }
        /// <summary>
        /// Start and Commit always report success, and nothing is ever undone. In Revit a failed
        /// commit rolls back, and so does disposing a transaction that is still open.
        /// </summary>
        public TransactionStatus Start(string name) => TransactionStatus.Started;
        public TransactionStatus Commit() => TransactionStatus.Committed;
        public void Dispose() { }
    }

    public class TransactionGroup : Transaction
    {
        public TransactionGroup(Document doc) : base(doc) { }
        public bool IsFailureHandlingForcedModal { get; set; }
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> _elements;
        public FilteredElementCollector(Document doc) { _elements = doc.Elements; }
        /// <summary>The elements the view shows: here all of the document's.</summary>
        public FilteredElementCollector(Document doc, ElementId viewId) : this(doc) { }
        public FilteredElementCollector OfClass(Type type) { _elements = _elements.Where(type.IsInstanceOfType); return this; }
        public FilteredElementCollector OfCategory(BuiltInCategory category) { _elements = _elements.Where(e => e.Category?.BuiltInCategory == category); return this; }
        public FilteredElementCollector WherePasses(ElementFilter filter) { _elements = _elements.Where(filter.Passes); return this; }
        public IList<Element> ToElements() => _elements.ToList();
        public IEnumerator<Element> GetEnumerator() => _elements.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class ElementFilter { internal abstract bool Passes(Element element); }

    public class LogicalOrFilter : ElementFilter
    {
        private readonly IList<ElementFilter> _filters;
        public LogicalOrFilter(IList<ElementFilter> filters) { _filters = filters; }
        internal override bool Passes(Element element) => _filters.Any(f => f.Passes(element));
    }

    public class ElementParameterFilter : ElementFilter
    {
        private readonly FilterRule _rule;
        public ElementParameterFilter(FilterRule rule) { _rule = rule; }
        internal override bool Passes(Element element) => _rule.Passes(element);
    }

    public class ParameterValueProvider
    {
        public ParameterValueProvider(ElementId parameter) { Parameter = (BuiltInParameter)parameter.IntegerValue; }
        internal BuiltInParameter Parameter { get; }
    }

    public abstract class FilterStringRuleEvaluator { internal abstract bool Evaluate(string value, string ruleValue, bool caseSensitive); }

    public class FilterStringContains : FilterStringRuleEvaluator
    {
        internal override bool Evaluate(string value, string ruleValue, bool caseSensitive)
            => value.IndexOf(ruleValue, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) >= 0;
    }

    public abstract class FilterRule { internal abstract bool Passes(Element element); }

    public class FilterStringRule : FilterRule
    {
        private readonly ParameterValueProvider _provider;
        private readonly FilterStringRuleEvaluator _evaluator;
        private readonly string _value;
        private readonly bool _caseSensitive;
        public FilterStringRule(ParameterValueProvider provider, FilterStringRuleEvaluator evaluator, string value, bool caseSensitive)
        {
            _provider = provider; _evaluator = evaluator; _value = value; _caseSensitive = caseSensitive;
        }
        internal override bool Passes(Element element)
        {
            var value = element.get_Parameter(_provider.Parameter)?.AsString();
            return value != null && _evaluator.Evaluate(value, _value, _caseSensitive);
        }
    }

    public class FailureMessageAccessor
    {
        public string Description { get; set; }
        public string GetDescriptionText() => Description;
    }

    public class FailuresAccessor
    {
        public List<FailureMessageAccessor> Messages { get; } = new List<FailureMessageAccessor>();
        public IList<FailureMessageAccessor> GetFailureMessages() => Messages.ToList();
        public void ResolveFailure(FailureMessageAccessor message) { Messages.Remove(message); }
    }
}
