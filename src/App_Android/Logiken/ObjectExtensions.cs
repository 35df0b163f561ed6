/*
 * Wraps any .NET object in a Java.Lang.Object so it can pass through Java-typed APIs, and unwraps
 * it again. ToJavaObject creates the holder, and ToNetObject reads the object back and disposes
 * the holder.
 */
using System;

namespace App_Android.Logiken
{
    public class JavaHolder : Java.Lang.Object
    {
        public readonly object Instance;

        public JavaHolder(object instance)
        {
            Instance = instance;
        }
    }

    public static class ObjectExtensions
    {
        public static TObject ToNetObject<TObject>(this Java.Lang.Object value)
        {
            if (value == null)
                return default(TObject);

            // Any other Java object is rejected, because only a JavaHolder carries a .NET
            // instance.
            if (!(value is JavaHolder))
                throw new InvalidOperationException("Unable to convert to .NET object. Only Java.Lang.Object created with .ToJavaObject() can be converted.");

            TObject netObject;
            try
            {
                netObject = (TObject)((JavaHolder)value).Instance;
            }
            finally
            {
                // The holder is disposed even when the cast fails, so each wrapper can be
                // unwrapped only once.
                value.Dispose();
            }

            return netObject;
        }

        public static Java.Lang.Object ToJavaObject<TObject>(this TObject value)
        {
            // A null reference gives null, but a value type's default such as 0 is still wrapped;
            // a null int? is wrapped too, holding null.
            if (object.Equals(value, default(TObject)) && !typeof(TObject).IsValueType)
                return null;

            var holder = new JavaHolder(value);
            return holder;
        }
    }
}
