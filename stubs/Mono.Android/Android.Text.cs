// Stand-in of the Android API for this app: Android.Text's text-change events and input types.
using System;
using System.Collections.Generic;

namespace Android.Text
{
    /// <summary>
    /// These are the event arguments a TextView raises, plus a subset of the input-type flags,
    /// using Android's bit values.
    /// </summary>
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount)
        {
            Text = text;
            Start = start;
            BeforeCount = beforeCount;
            AfterCount = afterCount;
        }

        public IEnumerable<char> Text { get; }

        public int Start { get; }

        public int BeforeCount { get; }

        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
    }

    [Flags]
    public enum InputTypes
    {
        ClassText = 0x1,
        ClassNumber = 0x2,
        MaskClass = 0xf,
        MaskVariation = 0xff0,
        NumberVariationPassword = 0x10,
        TextVariationPassword = 0x80,
        TextVariationVisiblePassword = 0x90,
        NumberFlagDecimal = 0x2000,
    }
}
