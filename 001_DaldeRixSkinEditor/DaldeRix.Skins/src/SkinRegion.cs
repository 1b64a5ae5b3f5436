/*
 * Describes skin backgrounds as image slices placed in rectangles, and converts them to and from
 * text. A SkinRegion holds one image and a rectangle laid out for a base size, plus an anchor that
 * moves or stretches the rectangle for the actual control size. A SkinRegionCollection draws its
 * regions in order, so later ones cover earlier ones. The two converters give both types a text
 * form, which lets SkinValue store them like any other property through TypeDescriptor. SkinValue
 * encodes images as base64 PNG, so every value fits in text.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace DaldeRix.Skins
{
    public enum SkinRegionType
    {
        /// <summary>
        /// The image is stretched to fill the whole rectangle.
        /// </summary>
        RectangleType,
        /// <summary>The image is tiled over the rectangle instead of stretched.</summary>
        TileType
    }

    /// <summary>
    /// One image slice painted into a rectangle of a control. The rectangle is given for the base size; the anchor
    /// says how it moves or stretches when the control has another size.
    /// </summary>
    [TypeConverter(typeof(SkinRegionConverter))]
    public class SkinRegion
    {
        private string _name;
        private Color _transparentColor;
        private Color _maskColor;
        private Image _image;
        private Rectangle _rectangle;
        private Size _baseSize;
        private AnchorStyles _anchor;
        private SkinRegionType _type;

        public SkinRegion(string name, Color transparentColor, Color maskColor, Image image, int x, int y, int width, int height,
            int baseWidth, int baseHeight, AnchorStyles anchor, SkinRegionType type)
        {
            _name = name;
            _transparentColor = transparentColor;
            _maskColor = maskColor;
            _image = image;
            _rectangle = new Rectangle(x, y, width, height);
            _baseSize = new Size(baseWidth, baseHeight);
            _anchor = anchor;
            _type = type;
        }

        public string Name { get { return _name; } set { _name = value; } }
        public Color TransparentColor { get { return _transparentColor; } set { _transparentColor = value; } }
        public Color MaskColor { get { return _maskColor; } set { _maskColor = value; } }
        public Image Image { get { return _image; } set { _image = value; } }
        public Rectangle Rectangle { get { return _rectangle; } set { _rectangle = value; } }
        public Size BaseSize { get { return _baseSize; } set { _baseSize = value; } }
        public AnchorStyles Anchor { get { return _anchor; } set { _anchor = value; } }
        public SkinRegionType Type { get { return _type; } set { _type = value; } }

        /// <summary>
        /// The rectangle for a control of the given size.
        /// </summary>
        public Rectangle GetBounds(Size size)
        {
            // dx and dy are how much larger the control is than the base size, and they are
            // negative when it is smaller.
            int dx = size.Width - _baseSize.Width, dy = size.Height - _baseSize.Height;
            Rectangle r = _rectangle;
            bool left = (_anchor & AnchorStyles.Left) != 0, right = (_anchor & AnchorStyles.Right) != 0;
            bool top = (_anchor & AnchorStyles.Top) != 0, bottom = (_anchor & AnchorStyles.Bottom) != 0;
            // Anchored both left and right, the rectangle stretches; anchored only right, it keeps
            // its width and moves. Otherwise it stays put. For example, with a base width of 200,
            // a rectangle with X=180 and W=20 anchored Right moves to X=280 in a control 300 wide.
            if (left && right) r.Width += dx; else if (right) r.X += dx;
            // The vertical axis follows the same rule using top, bottom and dy.
            if (top && bottom) r.Height += dy; else if (bottom) r.Y += dy;
            return r;
        }

        public void Draw(Graphics g, Size size)
        {
            if (_image == null)
                return;
            Rectangle r = GetBounds(size);
            using (ImageAttributes attributes = new ImageAttributes())
            {
                // Color.Empty means no transparency; otherwise only pixels of exactly that colour
                // are left undrawn.
                if (_transparentColor != Color.Empty)
                    attributes.SetColorKey(_transparentColor, _transparentColor);
                if (_type == SkinRegionType.TileType)
                {
                    // Tiles start at the top-left corner of the rectangle at the image's own size;
                    // the last row and column are drawn whole and are not cut to the rectangle.
                    for (int y = r.Top; y < r.Bottom; y += _image.Height)
                        for (int x = r.Left; x < r.Right; x += _image.Width)
                            g.DrawImage(_image, new Rectangle(x, y, _image.Width, _image.Height), 0, 0, _image.Width, _image.Height, GraphicsUnit.Pixel, attributes);
                }
                else
                    g.DrawImage(_image, r, 0, 0, _image.Width, _image.Height, GraphicsUnit.Pixel, attributes);
            }
        }

        public override string ToString()
        {
            // Uses the same one-line text as the converter.
            return SkinRegionConverter.ToText(this);
        }
    }

    /// <summary>
    /// Converts a region to and from one line: name;transparent;mask;x;y;w;h;baseW;baseH;anchor;type;image.
    /// </summary>
    public class SkinRegionConverter : ExpandableObjectConverter
    {
        public static string ToText(SkinRegion region)
        {
            ColorConverter colors = new ColorConverter();
            Rectangle r = region.Rectangle;
            // The numbers use the invariant culture, so the text reads back the same whatever the
            // machine's culture, and the image goes last.
            return string.Join(";", new string[] { region.Name, colors.ConvertToInvariantString(region.TransparentColor),
                colors.ConvertToInvariantString(region.MaskColor), r.X.ToString(CultureInfo.InvariantCulture), r.Y.ToString(CultureInfo.InvariantCulture),
                r.Width.ToString(CultureInfo.InvariantCulture), r.Height.ToString(CultureInfo.InvariantCulture),
                region.BaseSize.Width.ToString(CultureInfo.InvariantCulture), region.BaseSize.Height.ToString(CultureInfo.InvariantCulture),
                region.Anchor.ToString(), region.Type.ToString(), SkinValue.ImageToText(region.Image) });
        }

        public static SkinRegion FromText(string text)
        {
            // Fields are taken by position, so a line with fewer than twelve fields throws; base64
            // text never contains ;, so the image field is not split.
            string[] f = text.Split(';');
            ColorConverter colors = new ColorConverter();
            // The arguments follow the constructor's order, not the text's: field 11, the image,
            // is passed fourth.
            return new SkinRegion(f[0], (Color)colors.ConvertFromInvariantString(f[1]), (Color)colors.ConvertFromInvariantString(f[2]),
                SkinValue.TextToImage(f[11]), int.Parse(f[3], CultureInfo.InvariantCulture), int.Parse(f[4], CultureInfo.InvariantCulture),
                int.Parse(f[5], CultureInfo.InvariantCulture), int.Parse(f[6], CultureInfo.InvariantCulture), int.Parse(f[7], CultureInfo.InvariantCulture),
                int.Parse(f[8], CultureInfo.InvariantCulture), (AnchorStyles)Enum.Parse(typeof(AnchorStyles), f[9]),
                (SkinRegionType)Enum.Parse(typeof(SkinRegionType), f[10]));
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // An empty string means no region.
            if (value is string)
                return ((string)value).Length == 0 ? null : FromText((string)value);
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A null region becomes an empty string, which ConvertFrom turns back into null.
            if (destinationType == typeof(string))
                return value == null ? "" : ToText((SkinRegion)value);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// The regions that paint a control's background.
    /// </summary>
    [TypeConverter(typeof(SkinRegionCollectionConverter))]
    public class SkinRegionCollection : Collection<SkinRegion>
    {
        /// <summary>
        /// The size the collection was laid out for; drawing uses the BaseSize of each region
        /// instead.
        /// </summary>
        private int _baseWidth;
        private int _baseHeight;

        public SkinRegionCollection(int baseWidth, int baseHeight)
        {
            _baseWidth = baseWidth;
            _baseHeight = baseHeight;
        }

        public int BaseWidth { get { return _baseWidth; } }
        public int BaseHeight { get { return _baseHeight; } }

        public void Draw(Graphics g, Size size)
        {
            // Regions are painted in collection order, so later ones cover earlier ones.
            foreach (SkinRegion region in this)
                region.Draw(g, size);
        }
    }

    /// <summary>
    /// Converts a region collection to and from text: "baseW;baseH", then one region a line.
    /// </summary>
    public class SkinRegionCollectionConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(value is string))
                return base.ConvertFrom(context, culture, value);
            if (((string)value).Length == 0)
                return null;
            // The first line holds the base size, and every later line must be a full region line.
            string[] lines = ((string)value).Split('\n');
            string[] size = lines[0].Split(';');
            SkinRegionCollection regions = new SkinRegionCollection(int.Parse(size[0], CultureInfo.InvariantCulture), int.Parse(size[1], CultureInfo.InvariantCulture));
            for (int i = 1; i < lines.Length; i++)
                regions.Add(SkinRegionConverter.FromText(lines[i]));
            return regions;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(string))
                return base.ConvertTo(context, culture, value, destinationType);
            SkinRegionCollection regions = value as SkinRegionCollection;
            if (regions == null)
                return "";
            // Lines are joined with \n, the separator that ConvertFrom splits on; an empty
            // collection gives only the base-size line.
            string text = regions.BaseWidth.ToString(CultureInfo.InvariantCulture) + ";" + regions.BaseHeight.ToString(CultureInfo.InvariantCulture);
            foreach (SkinRegion region in regions)
                text += "\n" + SkinRegionConverter.ToText(region);
            return text;
        }
    }

    /// <summary>
    /// Skin values as text: an image is "png:" and its PNG bytes in base64, anything else its invariant TypeConverter string.
    /// </summary>
    public static class SkinValue
    {
        public static string ImageToText(Image image)
        {
            if (image == null)
                return "";
            using (MemoryStream stream = new MemoryStream())
            {
                // The image is copied into a new Bitmap and saved as PNG, whatever its source
                // format.
                new Bitmap(image).Save(stream, ImageFormat.Png);
                return "png:" + Convert.ToBase64String(stream.ToArray());
            }
        }

        public static Image TextToImage(string text)
        {
            // Null, and any text without the png: prefix, including the empty text written for no
            // image, give null.
            if (text == null || !text.StartsWith("png:"))
                return null;
            // The stream is left open with the Bitmap, as GDI+ requires for an image read from a
            // stream.
            return new Bitmap(new MemoryStream(Convert.FromBase64String(text.Substring(4))));
        }

        public static string ToText(object value, Type type)
        {
            // Images are recognised by the declared type, not by the value, so a null image
            // becomes empty text.
            if (typeof(Image).IsAssignableFrom(type))
                return ImageToText((Image)value);
            if (value == null)
                return "";
            return TypeDescriptor.GetConverter(type).ConvertToInvariantString(value);
        }

        public static object FromText(string text, Type type)
        {
            if (typeof(Image).IsAssignableFrom(type))
                return TextToImage(text);
            // Empty text gives null for reference types other than string, matching ToText for
            // null; a string property gets its empty text back from its converter instead.
            if (text.Length == 0 && !type.IsValueType && type != typeof(string))
                return null;
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }
    }
}
