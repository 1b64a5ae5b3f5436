/*
 * Holds the skin property values copied from one component, each with a flag that chooses whether
 * it is applied, and provides what a PropertyGrid needs to edit values that belong to no real
 * object. GridObject presents a fixed list of GridProperty descriptors. Each descriptor reads and
 * writes through its own delegates, so the component the grid passes in is ignored. A descriptor
 * modeled on an existing property keeps that property's attributes, and with a default delegate it
 * supports Reset and shows whether the value has changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DaldeRix.SkinEditor.Design
{
    public class CopiedProperty
    {
        private string _name;
        private Type _type;
        private object _value;
        /// <summary>
        /// Every copied property starts out chosen for applying.
        /// </summary>
        private bool _apply = true;

        public CopiedProperty(string name, Type type, object value)
        {
            _name = name;
            _type = type;
            _value = value;
        }

        public string Name { get { return _name; } }
        public Type Type { get { return _type; } }
        public object Value { get { return _value; } set { _value = value; } }
        /// <summary>False for a property left out when the set is applied.</summary>
        public bool Apply { get { return _apply; } set { _apply = value; } }

        public override string ToString()
        {
            return _name;
        }
    }

    /// <summary>
    /// The skin properties copied from one component, to be applied to others.
    /// </summary>
    public class CopiedProperties : List<CopiedProperty>
    {
        private string _source;

        public CopiedProperties(string source)
        {
            _source = source;
        }

        public string Source { get { return _source; } }

        /// <summary>
        /// The clone gets new entries with the same name, type, value and Apply flag, so toggling
        /// Apply or replacing a Value on the clone leaves this set alone. The Value objects
        /// themselves are handed over as they are.
        /// </summary>
        public CopiedProperties Clone()
        {
            CopiedProperties clone = new CopiedProperties(_source);
            foreach (CopiedProperty property in this)
                clone.Add(new CopiedProperty(property.Name, property.Type, property.Value) { Apply = property.Apply });
            return clone;
        }
    }

    /// <summary>
    /// An object the PropertyGrid shows: its properties are given, each with its own get and set.
    /// </summary>
    internal class GridObject : CustomTypeDescriptor
    {
        private PropertyDescriptorCollection _properties;

        public GridObject(PropertyDescriptor[] properties)
        {
            _properties = new PropertyDescriptorCollection(properties);
        }

        public override PropertyDescriptorCollection GetProperties() { return _properties; }
        /// <summary>
        /// The same collection is returned whatever attribute filter is asked for.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes) { return _properties; }
        /// <summary>
        /// The grid sees this object as the owner of every property; GridProperty ignores the owner
        /// anyway.
        /// </summary>
        public override object GetPropertyOwner(PropertyDescriptor pd) { return this; }
    }

    internal class GridProperty : PropertyDescriptor
    {
        private Type _type;
        private Func<object> _get;
        private Action<object> _set;
        private Func<object> _default;

        /// <summary>
        /// defaultValue (may be null) gives the value Reset sets.
        /// </summary>
        public GridProperty(PropertyDescriptor like, Func<object> get, Action<object> set, Func<object> defaultValue)
            : base(like.Name, AttributeArray(like))
        {
            _type = like.PropertyType;
            _get = get;
            _set = set;
            _default = defaultValue;
        }

        /// <summary>
        /// Without a default value this property can never be reset and never shows as changed.
        /// </summary>
        public GridProperty(string name, Type type, Func<object> get, Action<object> set)
            : base(name, new Attribute[0])
        {
            _type = type;
            _get = get;
            _set = set;
        }

        /// <summary>
        /// Copies the attributes of the model descriptor onto this one, so the grid shows and edits
        /// the property as it would the original.
        /// </summary>
        private static Attribute[] AttributeArray(PropertyDescriptor like)
        {
            Attribute[] attributes = new Attribute[like.Attributes.Count];
            like.Attributes.CopyTo(attributes, 0);
            return attributes;
        }

        public override Type ComponentType { get { return typeof(GridObject); } }
        public override bool IsReadOnly { get { return false; } }
        public override Type PropertyType { get { return _type; } }
        public override object GetValue(object component) { return _get(); }
        /// <summary>
        /// ValueChanged is raised after the write so the grid and other listeners learn of the
        /// change.
        /// </summary>
        public override void SetValue(object component, object value) { _set(value); OnValueChanged(component, EventArgs.Empty); }
        /// <summary>
        /// The grid treats a value as changed exactly when it could be reset, that is, when it
        /// differs from its default.
        /// </summary>
        public override bool ShouldSerializeValue(object component) { return CanResetValue(component); }

        public override bool CanResetValue(object component)
        {
            // Values are compared by their skin text form, so two distinct objects that produce
            // the same text count as equal. For example, a color equal to the default is not
            // resettable even if it is a separate instance.
            return _default != null && !Equals(DaldeRix.Skins.SkinValue.ToText(_get(), _type), DaldeRix.Skins.SkinValue.ToText(_default(), _type));
        }

        public override void ResetValue(object component)
        {
            if (_default != null)
                SetValue(component, _default());
        }
    }
}
