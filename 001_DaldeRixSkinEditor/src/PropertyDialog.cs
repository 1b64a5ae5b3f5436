/*
 * Lists a clone of the copied properties, each with a check box, beside a grid that edits their
 * values; both write into the clone, which Properies returns.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DaldeRix.SkinEditor.Design;

namespace DaldeRix.SkinEditor
{
    /// <summary>
    /// The copied properties: ticked ones are applied; their values can be edited in the grid.
    /// </summary>
    public class PropertyDialog : DialogBase
    {
        private CopiedProperties _properties;
        private CheckedListBox propertyListBox;
        private PropertyGrid valueGrid;

        public PropertyDialog() : base("Copied properties", new Size(520, 400), true)
        {
            propertyListBox = Add(new CheckedListBox(), 10, 10, 200, 340);
            propertyListBox.CheckOnClick = true;
            // ItemCheck fires before the check changes, so NewValue is the state being set;
            // e.Index matches _properties because the items were added in its order.
            propertyListBox.ItemCheck += delegate (object sender, ItemCheckEventArgs e) { _properties[e.Index].Apply = e.NewValue == CheckState.Checked; };
            valueGrid = Add(new PropertyGrid(), 220, 10, 290, 340);
            valueGrid.ToolbarVisible = false;
        }

        /// <summary>
        /// Set: a copy is edited; get: the edited copy.
        /// </summary>
        public CopiedProperties Properies
        {
            get { return _properties; }
            set
            {
                // A clone is edited so cancelling leaves the caller's properties as they were;
                // null gives an empty list and an empty grid.
                _properties = value == null ? null : value.Clone();
                propertyListBox.Items.Clear();
                List<PropertyDescriptor> list = new List<PropertyDescriptor>();
                if (_properties != null)
                {
                    foreach (CopiedProperty property in _properties)
                    {
                        // A fresh local for each iteration gives each getter and setter its own
                        // property.
                        CopiedProperty p = property;
                        propertyListBox.Items.Add(p, p.Apply);
                        list.Add(new GridProperty(p.Name, p.Type, delegate { return p.Value; }, delegate (object v) { p.Value = v; }));
                    }
                }
                valueGrid.SelectedObject = new GridObject(list.ToArray());
            }
        }
    }
}
