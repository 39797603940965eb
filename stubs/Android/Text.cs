// Stand-in for Mono.Android: Android.Text, Android.Text.Style and Android.Text.Method.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Text
{
    /// <summary>
    /// Input types of an editor.
    /// </summary>
    [Flags]
    public enum InputTypes
    {
        ClassText = 1,
        TextVariationPassword = 0x80,
        TextFlagNoSuggestions = 0x80000
    }

    /// <summary>
    /// Justification of a text view.
    /// </summary>
    public enum JustificationMode
    {
        None = 0,
        InterWord = 1
    }

    /// <summary>
    /// Span flags.
    /// </summary>
    [Flags]
    public enum SpanTypes
    {
        ExclusiveExclusive = 33
    }

    /// <summary>
    /// Arguments of TextView.TextChanged: the new text, and where count characters replaced before ones.
    /// </summary>
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
        {
            Text = text;
            Start = start;
            BeforeCount = before;
            AfterCount = after;
        }

        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    /// <summary>
    /// A text with spans (colours) over ranges.
    /// </summary>
    public class SpannableString : Java.Lang.Object, Java.Lang.ICharSequence
    {
        private readonly string text;

        public SpannableString(string source)
        {
            text = source;
        }

        public List<(Java.Lang.Object What, int Start, int End)> Spans { get; } = new List<(Java.Lang.Object, int, int)>();

        public int Length() => text.Length;

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) => Spans.Add((what, start, end));

        public override string ToString() => text;
    }

    /// <summary>
    /// An editable text.
    /// </summary>
    public class SpannableStringBuilder : Java.Lang.Object, Java.Lang.ICharSequence
    {
        private readonly System.Text.StringBuilder text;

        public SpannableStringBuilder(string text)
        {
            this.text = new System.Text.StringBuilder(text);
        }

        public SpannableStringBuilder Replace(int start, int end, string tb)
        {
            text.Remove(start, end - start).Insert(start, tb);
            return this;
        }

        public override string ToString() => text.ToString();
    }

    /// <summary>
    /// Text helpers.
    /// </summary>
    public static class TextUtils
    {
        public static bool IsEmpty(Java.Lang.ICharSequence str) => string.IsNullOrEmpty(str?.ToString());
    }

    /// <summary>
    /// The laid-out lines of a text view; with nothing drawn, a line is a line of the text.
    /// </summary>
    public class Layout : Java.Lang.Object
    {
        private readonly string text;

        internal Layout(string text)
        {
            this.text = text;
        }

        public int LineCount => text.Split('\n').Length;
    }
}

namespace Android.Text.Style
{
    /// <summary>
    /// Colours the text of a span.
    /// </summary>
    public class ForegroundColorSpan : Java.Lang.Object
    {
        public ForegroundColorSpan(Android.Graphics.Color color)
        {
            ForegroundColor = color;
        }

        public int ForegroundColor { get; }
    }
}

namespace Android.Text.Method
{
    /// <summary>
    /// How a text view moves through its text.
    /// </summary>
    public interface IMovementMethod : Runtime.IJavaObject
    {
    }

    /// <summary>
    /// Scrolls the text.
    /// </summary>
    public class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod
    {
    }
}
