/*
 * Records the changes a skin makes to the forms of an application, and applies, saves and loads
 * them. Each SkinObject names one component by form type and component name, and keeps its changed
 * property values as text in the format SkinValue defines. Static helpers walk, find, insert and
 * hide components across both Control and ToolStrip trees. SkinObjectCollection.ApplyTo matches
 * the records to a live SkinForm in two passes: the first creates added components and sets
 * values, and the second fixes the child order once every component exists. A skin is stored as
 * XML, either as one file with an Info header and its images inline as base64, or as a folder
 * whose skin.xml points at PNG files under img/.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace DaldeRix.Skins
{
    /// <summary>
    /// The skin values of one component of a form.
    /// </summary>
    public class SkinObject
    {
        /// <summary>
        /// The full type name of the form, compared with GetType().FullName in ApplyTo.
        /// </summary>
        public string FormType;
        /// <summary>
        /// The component name that Find looks for; the first match in a depth-first walk wins.
        /// </summary>
        public string Name;
        /// <summary>The component's type, "Full.Name, Assembly".</summary>
        public string Type;
        /// <summary>
        /// The name of the parent component; records whose Parent is null are neither created nor
        /// reordered by ApplyTo.
        /// </summary>
        public string Parent;
        /// <summary>True for a component the skin adds to the application's form.</summary>
        public bool Added;
        /// <summary>True for a component of the application the skin hides.</summary>
        public bool Deleted;
        /// <summary>The place among its parent's children.</summary>
        public int Index;
        /// <summary>Property name and value as text (SkinValue), only those that differ from the application's.</summary>
        public Dictionary<string, string> Values = new Dictionary<string, string>();

        /// <summary>
        /// The properties a skin may change: the skin controls' own ("Skin" category) and the look and layout ones.
        /// </summary>
        public static PropertyDescriptor[] GetSkinProperties(object component)
        {
            List<PropertyDescriptor> list = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(component))
            {
                // Read-only and non-browsable properties are never offered, and the Location of a
                // form is excluded, so a skin never moves a form.
                if (pd.IsReadOnly || !pd.IsBrowsable || (component is Form && pd.Name == "Location"))
                    continue;
                // A property qualifies either through the "Skin" category of the skin controls or
                // by having its name listed in g_LookProperties.
                if (pd.Category == "Skin" || Array.IndexOf(g_LookProperties, pd.Name) >= 0)
                    list.Add(pd);
            }
            return list.ToArray();
        }

        private static readonly string[] g_LookProperties = new string[] { "Location", "Size", "Anchor", "Dock", "BackColor", "ForeColor",
            "Font", "BackgroundImage", "BackgroundImageLayout", "Image", "ImageTransparentColor", "Padding", "Margin", "BorderStyle" };

        public static string GetName(object component)
        {
            // Anything that is neither a Control nor a ToolStripItem gives null.
            return component is Control ? ((Control)component).Name : component is ToolStripItem ? ((ToolStripItem)component).Name : null;
        }

        /// <summary>
        /// The children of a form, control, strip or drop-down item; a form's context menus count as its children.
        /// </summary>
        public static List<object> GetChildren(object component)
        {
            List<object> children = new List<object>();
            // ToolStrip is tested before Control because a strip is also a Control; the children
            // of a strip are its Items, not its Controls.
            if (component is ToolStrip)
                foreach (ToolStripItem item in ((ToolStrip)component).Items) children.Add(item);
            else if (component is Control)
                foreach (Control control in ((Control)component).Controls) children.Add(control);
            else if (component is ToolStripDropDownItem)
                foreach (ToolStripItem item in ((ToolStripDropDownItem)component).DropDownItems) children.Add(item);
            // Context menus are not in the Controls of a form, so they are found by reflecting
            // over the instance fields of ContextMenuStrip type. Null fields and menus already
            // listed are skipped, so each menu appears once.
            if (component is Form)
            {
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                {
                    ContextMenuStrip menu = typeof(ContextMenuStrip).IsAssignableFrom(field.FieldType) ? (ContextMenuStrip)field.GetValue(component) : null;
                    if (menu != null && !children.Contains(menu))
                        children.Add(menu);
                }
            }
            return children;
        }

        /// <summary>
        /// A depth-first search through GetChildren that starts with root itself and returns the
        /// first component with that name, or null.
        /// </summary>
        public static object Find(object root, string name)
        {
            if (GetName(root) == name)
                return root;
            foreach (object child in GetChildren(root))
            {
                object found = Find(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Puts a component under a parent at an index (-1: at the end); a form's context menu stays where it is.
        /// </summary>
        public static void Insert(object parent, object child, int index)
        {
            if (child is ToolStripItem)
            {
                // The parent of a ToolStripItem must be a ToolStrip or a drop-down item; any other
                // parent throws on the cast.
                ToolStripItemCollection items = parent is ToolStrip ? ((ToolStrip)parent).Items : ((ToolStripDropDownItem)parent).DropDownItems;
                // Removing the item first lets the same call move an item that is already in the
                // collection.
                if (items.Contains((ToolStripItem)child))
                    items.Remove((ToolStripItem)child);
                // An index of -1, or one past the end, appends. For example, with 3 items an index
                // of 7 inserts at position 3.
                items.Insert(index < 0 || index > items.Count ? items.Count : index, (ToolStripItem)child);
            }
            else if (!(child is ToolStripDropDown))
            {
                // A ToolStripDropDown, such as the context menu of a form, skips this branch
                // entirely, since it is never a child in Controls.
                Control.ControlCollection controls = ((Control)parent).Controls;
                // Add runs only when the control is missing, so an existing control keeps its
                // place until SetChildIndex moves it.
                if (!controls.Contains((Control)child))
                    controls.Add((Control)child);
                // The index is clamped to the last position, and -1 leaves the control where it
                // already is.
                if (index >= 0)
                    controls.SetChildIndex((Control)child, Math.Min(index, controls.Count - 1));
            }
        }

        /// <summary>
        /// Mirrors Insert: items leave their strip or drop-down collection, and controls leave
        /// Controls.
        /// </summary>
        public static void Remove(object parent, object child)
        {
            if (child is ToolStripItem)
                (parent is ToolStrip ? ((ToolStrip)parent).Items : ((ToolStripDropDownItem)parent).DropDownItems).Remove((ToolStripItem)child);
            else
                ((Control)parent).Controls.Remove((Control)child);
        }

        /// <summary>
        /// Hiding rather than removing keeps the component in the tree, so Find still reaches it. A
        /// form itself is never hidden, and other types are ignored.
        /// </summary>
        public static void SetDeleted(object component, bool deleted)
        {
            if (component is ToolStripItem)
                ((ToolStripItem)component).Available = !deleted;
            else if (component is Control && !(component is Form))
                ((Control)component).Visible = !deleted;
        }

        public static Type FindType(string typeName)
        {
            // Tries the stored assembly-qualified text first. If that fails, every loaded assembly
            // is searched for the part before the first comma, so "X.Y, Asm" looks for "X.Y". The
            // result is null when no assembly has the type.
            Type type = System.Type.GetType(typeName);
            string fullName = typeName.Split(',')[0].Trim();
            if (type == null)
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                    if ((type = asm.GetType(fullName)) != null)
                        break;
            return type;
        }

        public void SetValues(object component)
        {
            // Values whose property is missing or read-only are ignored; every other text is
            // converted to the type of its property by SkinValue.FromText.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(component);
            foreach (KeyValuePair<string, string> value in Values)
            {
                PropertyDescriptor pd = properties[value.Key];
                if (pd != null && !pd.IsReadOnly)
                    pd.SetValue(component, SkinValue.FromText(value.Value, pd.PropertyType));
            }
        }
    }

    /// <summary>
    /// The body of a skin: the skin values of every form and component. A file holds its SkinInfo as well.
    /// </summary>
    public class SkinObjectCollection : List<SkinObject>
    {
        /// <summary>
        /// Applies the skin to a form of the application: adds its components, hides the deleted ones, sets values and order.
        /// </summary>
        public void ApplyTo(SkinForm form)
        {
            // First pass: create the added components and set the values of every record that
            // belongs to this form.
            foreach (SkinObject obj in this)
            {
                if (obj.FormType != form.GetType().FullName)
                    continue;
                object component = SkinObject.Find(form, obj.Name);
                // A missing component is created only when its record is flagged Added; records
                // for other absent components are skipped.
                if (component == null && obj.Added)
                {
                    Type type = SkinObject.FindType(obj.Type);
                    object parent = obj.Parent == null ? null : SkinObject.Find(form, obj.Parent);
                    // Creation needs both the type and a parent that already exists, so a parent
                    // must come before its added children in the list.
                    if (type == null || parent == null)
                        continue;
                    // The type needs a public parameterless constructor. The new component gets
                    // its Name before it is inserted, so later Find calls reach it.
                    component = Activator.CreateInstance(type);
                    TypeDescriptor.GetProperties(component)["Name"].SetValue(component, obj.Name);
                    SkinObject.Insert(parent, component, obj.Index);
                }
                if (component == null)
                    continue;
                obj.SetValues(component);
                // A deleted component still receives its values and is then only hidden.
                if (obj.Deleted)
                    SkinObject.SetDeleted(component, true);
            }
            // Second pass: once every added component exists, each record with a parent moves its
            // component to the stored Index, so indexes refer to the final set of siblings.
            foreach (SkinObject obj in this)
            {
                object component = obj.FormType == form.GetType().FullName && obj.Parent != null ? SkinObject.Find(form, obj.Name) : null;
                object parent = component == null ? null : SkinObject.Find(form, obj.Parent);
                // Only a component that is already a direct child of the named parent is
                // reordered; a component found under a different parent stays where it is.
                if (parent != null && SkinObject.GetChildren(parent).Contains(component))
                    SkinObject.Insert(parent, component, obj.Index);
            }
        }

        /// <summary>
        /// Fills info from the Info element, or leaves it as a default SkinInfo when that element
        /// is absent. The records are read only when infoOnly is false; otherwise null is returned.
        /// </summary>
        public static SkinObjectCollection LoadFrom(string filename, out SkinInfo info, bool infoOnly)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(filename);
            XmlElement root = doc.DocumentElement;
            info = new SkinInfo();
            XmlElement infoElement = (XmlElement)root.SelectSingleNode("Info");
            if (infoElement != null)
            {
                // A missing attribute reads as an empty string, which int.Parse rejects for
                // MajorVersion and MinorVersion by throwing.
                info.Mode = infoElement.GetAttribute("Mode");
                info.Definition = infoElement.GetAttribute("Definition");
                info.Name = infoElement.GetAttribute("Name");
                info.Author = infoElement.GetAttribute("Author");
                info.Description = infoElement.GetAttribute("Description");
                info.ApplicationVersion = infoElement.GetAttribute("ApplicationVersion");
                info.InterfaceVersion = infoElement.GetAttribute("InterfaceVersion");
                info.MajorVersion = int.Parse(infoElement.GetAttribute("MajorVersion"), CultureInfo.InvariantCulture);
                info.MinorVersion = int.Parse(infoElement.GetAttribute("MinorVersion"), CultureInfo.InvariantCulture);
                // The screenshot is the inner text of the element in png: form; text without that
                // prefix gives no screenshot.
                info.ScreenShot = (System.Drawing.Bitmap)SkinValue.TextToImage(infoElement.InnerText);
            }
            return infoOnly ? null : Read(root, null);
        }

        /// <summary>
        /// Writes the same Info layout that LoadFrom reads, followed by the Form elements produced
        /// by Write.
        /// </summary>
        public void Save(string filename, SkinInfo info)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Skin");
            doc.AppendChild(root);
            XmlElement infoElement = doc.CreateElement("Info");
            root.AppendChild(infoElement);
            infoElement.SetAttribute("Mode", info.Mode);
            infoElement.SetAttribute("Definition", info.Definition);
            infoElement.SetAttribute("Name", info.Name);
            infoElement.SetAttribute("Author", info.Author);
            infoElement.SetAttribute("Description", info.Description);
            infoElement.SetAttribute("ApplicationVersion", info.ApplicationVersion);
            infoElement.SetAttribute("InterfaceVersion", info.InterfaceVersion);
            infoElement.SetAttribute("MajorVersion", info.MajorVersion.ToString(CultureInfo.InvariantCulture));
            infoElement.SetAttribute("MinorVersion", info.MinorVersion.ToString(CultureInfo.InvariantCulture));
            // The images stay inline here; only ExportToFolder moves them out into files.
            infoElement.InnerText = SkinValue.ImageToText(info.ScreenShot);
            Write(root, null);
            doc.Save(filename);
        }

        /// <summary>
        /// Writes skin.xml into the folder, with every image as a PNG file of img/ so it can be edited outside.
        /// </summary>
        public void ExportToFolder(DirectoryInfo dir)
        {
            // No Info element is written, so an exported folder holds only the records.
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement("Skin"));
            Write(doc.DocumentElement, dir);
            doc.Save(Path.Combine(dir.FullName, "skin.xml"));
        }

        /// <summary>
        /// Reads skin.xml and turns every file:img/ reference back into inline png: text, giving
        /// the same value texts as a single-file skin.
        /// </summary>
        public static SkinObjectCollection ImportFromFolder(DirectoryInfo dir)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(dir.FullName, "skin.xml"));
            return Read(doc.DocumentElement, dir);
        }

        /// <summary>
        /// Matches inline image text: png: followed by characters of the base64 alphabet.
        /// </summary>
        private static readonly Regex g_Png = new Regex("png:[A-Za-z0-9+/=]+");
        /// <summary>
        /// Matches a reference written by Write: file:img/ and the shortest name up to .png that
        /// contains no ; and no newline, so references inside region lines stay separate.
        /// </summary>
        private static readonly Regex g_File = new Regex(@"file:img/[^;\n]+?\.png");

        private void Write(XmlElement root, DirectoryInfo imageDir)
        {
            // A new Form element starts whenever FormType differs from that of the previous
            // record, so records of one form must be adjacent or the form is written several
            // times.
            XmlElement formElement = null;
            // One counter is shared by every image in the export, so file names stay unique even
            // when the same component and property repeat.
            int images = 0;
            foreach (SkinObject obj in this)
            {
                if (formElement == null || formElement.GetAttribute("Type") != obj.FormType)
                {
                    formElement = root.OwnerDocument.CreateElement("Form");
                    formElement.SetAttribute("Type", obj.FormType);
                    root.AppendChild(formElement);
                }
                XmlElement element = root.OwnerDocument.CreateElement("Component");
                element.SetAttribute("Name", obj.Name);
                element.SetAttribute("Type", obj.Type);
                // Parent is written only when it is set, so Read gives null back for it.
                if (obj.Parent != null)
                    element.SetAttribute("Parent", obj.Parent);
                element.SetAttribute("Added", obj.Added ? "true" : "false");
                element.SetAttribute("Deleted", obj.Deleted ? "true" : "false");
                element.SetAttribute("Index", obj.Index.ToString(CultureInfo.InvariantCulture));
                foreach (KeyValuePair<string, string> value in obj.Values)
                {
                    XmlElement property = root.OwnerDocument.CreateElement("Property");
                    property.SetAttribute("Name", value.Key);
                    string text = value.Value;
                    if (imageDir != null)
                    {
                        // Each inline image in the text, including ones inside region lines,
                        // becomes its own file. For example, the first image written, found in
                        // BackgroundImage of panel1, goes to img/panel1.BackgroundImage.1.png.
                        text = g_Png.Replace(text, delegate (Match m)
                        {
                            string file = "img/" + obj.Name + "." + value.Key + "." + (++images) + ".png";
                            Directory.CreateDirectory(Path.Combine(imageDir.FullName, "img"));
                            // The four characters of png: are dropped, and the rest is decoded
                            // from base64.
                            File.WriteAllBytes(Path.Combine(imageDir.FullName, file), Convert.FromBase64String(m.Value.Substring(4)));
                            return "file:" + file;
                        });
                    }
                    property.InnerText = text;
                    element.AppendChild(property);
                }
                formElement.AppendChild(element);
            }
        }

        private static SkinObjectCollection Read(XmlElement root, DirectoryInfo imageDir)
        {
            SkinObjectCollection skins = new SkinObjectCollection();
            foreach (XmlElement formElement in root.SelectNodes("Form"))
            {
                foreach (XmlElement element in formElement.SelectNodes("Component"))
                {
                    SkinObject obj = new SkinObject();
                    obj.FormType = formElement.GetAttribute("Type");
                    obj.Name = element.GetAttribute("Name");
                    obj.Type = element.GetAttribute("Type");
                    obj.Parent = element.HasAttribute("Parent") ? element.GetAttribute("Parent") : null;
                    // Only the exact text true sets either flag.
                    obj.Added = element.GetAttribute("Added") == "true";
                    obj.Deleted = element.GetAttribute("Deleted") == "true";
                    // A missing or non-numeric Index makes int.Parse throw.
                    obj.Index = int.Parse(element.GetAttribute("Index"), CultureInfo.InvariantCulture);
                    foreach (XmlElement property in element.SelectNodes("Property"))
                    {
                        string text = property.InnerText;
                        if (imageDir != null)
                            text = g_File.Replace(text, delegate (Match m)
                            {
                                // Substring(5) drops file: and leaves the img/ path relative to
                                // the folder; the bytes of the file are re-encoded without
                                // decoding the image.
                                return "png:" + Convert.ToBase64String(File.ReadAllBytes(Path.Combine(imageDir.FullName, m.Value.Substring(5))));
                            });
                        // A repeated property name keeps its last value.
                        obj.Values[property.GetAttribute("Name")] = text;
                    }
                    skins.Add(obj);
                }
            }
            return skins;
        }
    }
}
