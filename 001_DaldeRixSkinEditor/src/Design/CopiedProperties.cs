using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DaldeRix.SkinEditor.Design
{
    public class CopiedProperty
    {
        private string m_Name;
        private Type m_Type;
        private object m_Value;
        private bool m_Apply = true;

        public CopiedProperty(string name, Type type, object value)
        {
            m_Name = name;
            m_Type = type;
            m_Value = value;
        }

        public string Name { get { return m_Name; } }
        public Type Type { get { return m_Type; } }
        public object Value { get { return m_Value; } set { m_Value = value; } }
        /// <summary>False for a property left out when the set is applied.</summary>
        public bool Apply { get { return m_Apply; } set { m_Apply = value; } }

        public override string ToString()
        {
            return m_Name;
        }
    }

    /// <summary>
    /// The skin properties copied from one component, to be applied to others.
    /// </summary>
    public class CopiedProperties : List<CopiedProperty>
    {
        private string m_Source;

        public CopiedProperties(string source)
        {
            m_Source = source;
        }

        public string Source { get { return m_Source; } }

        public CopiedProperties Clone()
        {
            CopiedProperties clone = new CopiedProperties(m_Source);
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
        private PropertyDescriptorCollection m_Properties;

        public GridObject(PropertyDescriptor[] properties)
        {
            m_Properties = new PropertyDescriptorCollection(properties);
        }

        public override PropertyDescriptorCollection GetProperties() { return m_Properties; }
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes) { return m_Properties; }
        public override object GetPropertyOwner(PropertyDescriptor pd) { return this; }
    }

    internal class GridProperty : PropertyDescriptor
    {
        private Type m_Type;
        private Func<object> m_Get;
        private Action<object> m_Set;
        private Func<object> m_Default;

        /// <summary>
        /// defaultValue (may be null) gives the value Reset sets.
        /// </summary>
        public GridProperty(PropertyDescriptor like, Func<object> get, Action<object> set, Func<object> defaultValue)
            : base(like.Name, AttributeArray(like))
        {
            m_Type = like.PropertyType;
            m_Get = get;
            m_Set = set;
            m_Default = defaultValue;
        }

        public GridProperty(string name, Type type, Func<object> get, Action<object> set)
            : base(name, new Attribute[0])
        {
            m_Type = type;
            m_Get = get;
            m_Set = set;
        }

        private static Attribute[] AttributeArray(PropertyDescriptor like)
        {
            Attribute[] attributes = new Attribute[like.Attributes.Count];
            like.Attributes.CopyTo(attributes, 0);
            return attributes;
        }

        public override Type ComponentType { get { return typeof(GridObject); } }
        public override bool IsReadOnly { get { return false; } }
        public override Type PropertyType { get { return m_Type; } }
        public override object GetValue(object component) { return m_Get(); }
        public override void SetValue(object component, object value) { m_Set(value); OnValueChanged(component, EventArgs.Empty); }
        public override bool ShouldSerializeValue(object component) { return CanResetValue(component); }

        public override bool CanResetValue(object component)
        {
            return m_Default != null && !Equals(DaldeRix.Skins.SkinValue.ToText(m_Get(), m_Type), DaldeRix.Skins.SkinValue.ToText(m_Default(), m_Type));
        }

        public override void ResetValue(object component)
        {
            if (m_Default != null)
                SetValue(component, m_Default());
        }
    }
}
