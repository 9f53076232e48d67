// Stand-in for the Nevron graphics core (namespaces Nevron.GraphicsCore and Nevron.Editors),
// written from the calls in parts 001 and 003: lengths, points, ranges, fill/stroke/text styles
// and image formats, each able to give the System.Drawing value the chart renderer draws with.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Nevron.GraphicsCore
{
    public enum NRelativeUnit { ParentPercentage }
    public enum NGraphicsUnit { Pixel, Point }
    public enum BoundsMode { Fit, Fill }
    public enum GradientStyle { Horizontal }
    public enum GradientVariant { Variant2 }
    public enum ShadowType { Solid }
    public enum LinePattern { Solid, Dot }
    public enum BackplaneShape { RoundRectangle }

    /// <summary>A length in pixels or points, or a percentage of the parent's size.</summary>
    public struct NLength
    {
        /// <summary>
        /// The setter keeps only the number, so an NLength given in pixels or as a percentage is
        /// stored as that many points, unlike the library, which keeps the unit it is given.
        /// </summary>
        public NLength(float value) : this(value, NGraphicsUnit.Pixel) { }
        public NLength(float value, NGraphicsUnit unit) { Value = value; Unit = unit; Relative = null; }
        public NLength(float value, NRelativeUnit unit) { Value = value; Unit = NGraphicsUnit.Pixel; Relative = unit; }
        public float Value;
        public NGraphicsUnit Unit;
        public NRelativeUnit? Relative;

        internal float ToPixels(float parent)
        {
            if (Relative != null) return parent * Value / 100f;
            return Unit == NGraphicsUnit.Point ? Value * 96f / 72f : Value;
        }
    }

    public struct NPointL
    {
        public NPointL(NLength x, NLength y) { X = x; Y = y; }
        public NPointL(float x, float y) { X = new NLength(x); Y = new NLength(y); }
        public NLength X, Y;
    }

    public struct NSizeL
    {
        public NSizeL(NLength width, NLength height) { Width = width; Height = height; }
        public NSizeL(float width, float height) { Width = new NLength(width); Height = new NLength(height); }
        public NLength Width, Height;
    }

    public struct NSize
    {
        public NSize(int width, int height) { Width = width; Height = height; }
        public int Width, Height;
    }

    public struct NRange1DD
    {
        public NRange1DD(double begin, double end) { Begin = begin; End = end; }
        public double Begin, End;
    }

    public struct NMarginsL
    {
        public NMarginsL(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public float Left, Top, Right, Bottom;
    }

    public class NResolution
    {
        public NResolution(float dpi) { Dpi = dpi; }
        public float Dpi { get; private set; }
        public static NResolution ScreenResolution { get; } = new NResolution(96);
    }

    public abstract class NFillStyle
    {
        internal abstract Brush CreateBrush(RectangleF area);
        internal abstract Color MainColor { get; }
    }

    public class NColorFillStyle : NFillStyle
    {
        public NColorFillStyle(Color color) { Color = color; }
        public Color Color { get; set; }
        internal override Brush CreateBrush(RectangleF area) { return new SolidBrush(Color); }
        internal override Color MainColor { get { return Color; } }
    }

    public class NGradientFillStyle : NFillStyle
    {
        public NGradientFillStyle(GradientStyle style, GradientVariant variant, Color beginColor, Color endColor)
        {
            Style = style; Variant = variant; BeginColor = beginColor; EndColor = endColor;
        }
        public GradientStyle Style { get; set; }
        public GradientVariant Variant { get; set; }
        public Color BeginColor { get; set; }
        public Color EndColor { get; set; }
        internal override Brush CreateBrush(RectangleF area)
        {
            // Style and Variant are ignored here: every gradient is a plain two-colour horizontal
            // blend across the area, whereas the library's gradient styles and variants change its
            // direction and shape.
            return new LinearGradientBrush(area, BeginColor, EndColor, LinearGradientMode.Horizontal);
        }
        internal override Color MainColor { get { return BeginColor; } }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class NFontStyle
    {
        public NFontStyle(string name, float size) : this(name, size, System.Drawing.FontStyle.Regular) { }
        public NFontStyle(string name, float size, FontStyle style) { Name = name; Size = size; Style = style; }
        public string Name { get; set; }
        /// <summary>Size in points.</summary>
        public float Size { get; set; }
        public FontStyle Style { get; set; }
        [Browsable(false)]
        public NLength EmSize { get { return new NLength(Size, NGraphicsUnit.Point); } set { Size = value.Value; } }
        internal Font CreateFont() { return new Font(Name, Size, Style); }
    }

    public class NShadowStyle { public ShadowType Type { get; set; } public Color Color { get; set; } }

    public class NStrokeStyle
    {
        public NLength Width { get; set; } = new NLength(1);
        public Color Color { get; set; } = Color.Black;
        public LinePattern Pattern { get; set; }
        internal Pen CreatePen()
        {
            Pen pen = new Pen(Color, Math.Max(1f, Width.ToPixels(0)));
            if (Pattern == LinePattern.Dot) pen.DashStyle = DashStyle.Dot;
            return pen;
        }
    }

    public class NBackplaneStyle
    {
        public BackplaneShape Shape { get; set; }
        public NFillStyle FillStyle { get; set; }
        public NSizeL Inflate { get; set; }
    }

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class NTextStyle
    {
        public NFontStyle FontStyle { get; set; } = new NFontStyle("Arial", 9);
        [Browsable(false)] public NFillStyle FillStyle { get; set; }
        [Browsable(false)] public NShadowStyle ShadowStyle { get; } = new NShadowStyle();
        [Browsable(false)] public NBackplaneStyle BackplaneStyle { get; } = new NBackplaneStyle();
        /// <summary>Colour of the text: the fill colour, black if none is set.</summary>
        public Color TextColor
        {
            get { return FillStyle == null ? Color.Black : FillStyle.MainColor; }
            set { FillStyle = new NColorFillStyle(value); }
        }
    }

    public class NBorderStyle { public Color Color { get; set; } = Color.Gray; }
    public class NStrokeBorderStyle : NBorderStyle { }
    public class NFrameStyle { }
    public class NStandardFrameStyle : NFrameStyle { public Color InnerBorderColor { get; set; } }

    /// <summary>Image file format of an export.</summary>
    public abstract class NImageFormat { internal abstract ImageFormat Format { get; } }
    public class NPngImageFormat : NImageFormat { internal override ImageFormat Format { get { return ImageFormat.Png; } } }
    public class NBitmapImageFormat : NImageFormat { internal override ImageFormat Format { get { return ImageFormat.Bmp; } } }
    public class NTiffImageFormat : NImageFormat { internal override ImageFormat Format { get { return ImageFormat.Tiff; } } }
    /// <summary>SVG export writes an SVG file that embeds the rendered picture as PNG.</summary>
    public class NSvgImageFormat : NImageFormat { internal override ImageFormat Format { get { return ImageFormat.Png; } } }
    /// <summary>GDI+ has no EMF encoder for bitmaps; the picture is written as PNG data.</summary>
    public class NEmfImageFormat : NImageFormat { internal override ImageFormat Format { get { return ImageFormat.Png; } } }
}

namespace Nevron.Editors
{
    /// <summary>Editor named on LabelPropertiesWrapper.TextStyle; the grid expands the style instead of opening a dialog.</summary>
    public class NTextStyleTypeEditor : System.Drawing.Design.UITypeEditor { }
}
