// A plain stand-in for Revit's API (Autodesk Revit, a CAD host that is not rebuilt here): the extensible
// storage the RenumberingTool add-in calls, written from those calls: schemas kept in memory by GUID,
// entities that keep their fields' values.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    /// <summary>
    /// This stub has only Vendor; Revit's AccessLevel also has Public and Application.
    /// </summary>
    public enum AccessLevel { Vendor }

    public class Field
    {
        internal Field(string name) { Name = name; }
        public string Name { get; }
    }

    public class FieldBuilder
    {
        public FieldBuilder SetDocumentation(string documentation) => this;
    }

    public class Schema
    {
        private static readonly Dictionary<Guid, Schema> Schemas = new Dictionary<Guid, Schema>();
        private readonly Dictionary<string, Field> _fields = new Dictionary<string, Field>();
        internal Schema(Guid guid, IEnumerable<string> fieldNames)
        {
            GUID = guid;
            foreach (var name in fieldNames)
                _fields[name] = new Field(name);
        }
        public Guid GUID { get; }
        public static Schema Lookup(Guid guid)
        {
            lock (Schemas)
                return Schemas.TryGetValue(guid, out var schema) ? schema : null;
        }
        public Field GetField(string name) => _fields.TryGetValue(name, out var field) ? field : null;
        internal static Schema Register(Schema schema)
        {
            lock (Schemas)
                return Schemas[schema.GUID] = schema;
        }
    }

    public class SchemaBuilder
    {
        private readonly Guid _guid;
        private readonly List<string> _fieldNames = new List<string>();
        public SchemaBuilder(Guid guid) { _guid = guid; }
        /// <summary>
        /// These four setters discard their arguments in this stub, while Revit's SchemaBuilder
        /// records them on the schema that Finish builds.
        /// </summary>
        public void SetReadAccessLevel(AccessLevel level) { }
        public void SetWriteAccessLevel(AccessLevel level) { }
        public void SetSchemaName(string name) { }
        public void SetVendorId(string vendorId) { }
        public FieldBuilder AddMapField(string name, Type keyType, Type valueType)
        {
            _fieldNames.Add(name);
            return new FieldBuilder();
        }
        public Schema Finish() => Schema.Register(new Schema(_guid, _fieldNames));
    }

    public class Entity
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public Entity(Schema schema) { Schema = schema; }
        public Schema Schema { get; }
        public void Set<T>(Field field, T value) { _values[field.Name] = value; }
        public T Get<T>(Field field) => _values.TryGetValue(field.Name, out var value) ? (T)value : default(T);
    }
}
