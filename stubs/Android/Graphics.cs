// Stand-in for Mono.Android: Android.Graphics and Android.Graphics.Drawables. Colours and images are
// kept as values, never drawn.
using System;
using System.Globalization;

namespace Android.Graphics
{
    /// <summary>
    /// An ARGB colour.
    /// </summary>
    public struct Color
    {
        private readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Gray => new Color(unchecked((int)0xFF808080));
        public static Color LightGray => new Color(unchecked((int)0xFFD3D3D3));
        public static Color Transparent => new Color(0);

        public int ToArgb() => argb;

        /// <summary>
        /// Reads "#RRGGBB" or "#AARRGGBB"; anything else throws, as Color.parseColor does.
        /// </summary>
        public static Color ParseColor(string colorString)
        {
            if (colorString == null || colorString.Length is not (7 or 9) || colorString[0] != '#'
                || !uint.TryParse(colorString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint value))
            {
                throw new ArgumentException("Unknown color");
            }
            return new Color(unchecked((int)(colorString.Length == 7 ? value | 0xFF000000 : value)));
        }

        public static implicit operator int(Color color) => color.argb;

        public override string ToString() => "#" + argb.ToString("X8");
    }

    /// <summary>
    /// Font styles.
    /// </summary>
    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1
    }

    /// <summary>
    /// A font, kept by its style.
    /// </summary>
    public class Typeface : Java.Lang.Object
    {
        private Typeface(TypefaceStyle style)
        {
            Style = style;
        }

        public static Typeface DefaultBold { get; } = new Typeface(TypefaceStyle.Bold);

        public TypefaceStyle Style { get; }
    }

    /// <summary>
    /// A decoded image, kept as its encoded bytes.
    /// </summary>
    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; }
    }

    /// <summary>
    /// Decodes images.
    /// </summary>
    public static class BitmapFactory
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => data == null ? null : new Bitmap(data.AsSpan(offset, length).ToArray());
    }

    /// <summary>
    /// Blend modes.
    /// </summary>
    public static class PorterDuff
    {
        public enum Mode
        {
            Multiply = 13
        }
    }
}

namespace Android.Graphics.Drawables
{
    /// <summary>
    /// Something drawable; keeps its tint and colour filter.
    /// </summary>
    public abstract class Drawable : Java.Lang.Object
    {
        public int? Tint { get; private set; }

        public Color? ColorFilter { get; private set; }

        public void SetTint(int tintColor) => Tint = tintColor;

        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = color;
    }

    /// <summary>
    /// A drawable from the app's or the framework's resources, by id.
    /// </summary>
    public class ResourceDrawable : Drawable
    {
        public ResourceDrawable(int resourceId)
        {
            ResourceId = resourceId;
        }

        public int ResourceId { get; }
    }

    /// <summary>
    /// A plain colour.
    /// </summary>
    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }

    /// <summary>
    /// A shape with a fill colour and rounded corners.
    /// </summary>
    public class GradientDrawable : Drawable
    {
        public int Color { get; private set; }

        public float CornerRadius { get; private set; }

        public void SetColor(int argb) => Color = argb;

        public void SetCornerRadius(float radius) => CornerRadius = radius;
    }
}
