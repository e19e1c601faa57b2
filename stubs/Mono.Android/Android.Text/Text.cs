// Stand-in for the Android platform (Mono.Android): text change events, input types and spanned text (kept as plain text).
using System;
using System.Collections.Generic;

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount) { Text = text; Start = start; BeforeCount = beforeCount; AfterCount = afterCount; }

        public IEnumerable<char> Text { get; private set; }
        public int Start { get; private set; }
        public int BeforeCount { get; private set; }
        public int AfterCount { get; private set; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }

        public IEditable Editable { get; private set; }
    }

    public interface IEditable : Java.Lang.ICharSequence
    {
    }

    public class SpannableString : Java.Lang.Object, Java.Lang.ICharSequence
    {
        readonly string text;

        public SpannableString(string source) { text = source ?? ""; }

        public int Length() { return text.Length; }

        public char CharAt(int index) { return text[index]; }

        /// <summary>
        /// SetSpan keeps nothing here, so the text never carries spans such as a URLSpan; Android's
        /// attaches the object to the range.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { }

        public override string ToString() { return text; }
    }

    public class SpannableStringBuilder : SpannableString, IEditable
    {
        public SpannableStringBuilder(string text) : base(text) { }
    }

    [Flags]
    public enum SpanTypes
    {
        ExclusiveExclusive = 33,
        ExclusiveInclusive = 34,
        InclusiveExclusive = 17,
        InclusiveInclusive = 18
    }

    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        ClassDatetime = 4,
        TextFlagMultiLine = 131072,
        TextVariationPassword = 128,
        NumberFlagDecimal = 8192
    }

    public static class TextUtils
    {
        public static bool IsEmpty(string str) { return string.IsNullOrEmpty(str); }

        public enum TruncateAt
        {
            Start = 0,
            Middle = 1,
            End = 2,
            Marquee = 3
        }
    }

    public static class Html
    {
        /// <summary>
        /// Tags are only removed: entities such as &amp;amp; stay as written and no spans are made,
        /// while Android decodes entities and keeps styling.
        /// </summary>
        public static Java.Lang.ICharSequence FromHtml(string source) { return new SpannableString(System.Text.RegularExpressions.Regex.Replace(source ?? "", "<[^>]*>", "")); }
    }
}

namespace Android.Text.Style
{
    public class URLSpan : Java.Lang.Object
    {
        public URLSpan(string url) { URL = url; }

        public string URL { get; private set; }
    }
}

namespace Android.Text.Format
{
    public static class Formatter
    {
        /// <summary>An IPv4 address kept as an int, first byte lowest, in dotted form.</summary>
        public static string FormatIpAddress(int ipv4Address)
        {
            return string.Join(".", BitConverter.GetBytes(ipv4Address));
        }
    }
}
