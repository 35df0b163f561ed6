// Stand-in of the Android API for this app: Android.Runtime. JNIEnv has no Java VM behind it; its
// handles name the stand-in's own objects (Java.Lang.Object.Handle, classes, method ids, arrays),
// and a call is dispatched by reflection to the .NET method that binds the Java one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Android.Runtime
{
    /// <summary>
    /// Handles come from a rising counter and stay in one static table until DeleteLocalRef removes
    /// them, where a JNI local reference is also freed when the native frame returns.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public struct JValue
    {
        /// <summary>
        /// Only an object handle fits here, unlike Xamarin's JValue, which also carries booleans,
        /// numbers and chars.
        /// </summary>
        internal readonly IntPtr Referenz;

        public JValue(IntPtr l) { Referenz = l; }
    }

    public static class JNIEnv
    {
        static readonly Dictionary<IntPtr, object> _objekte = new Dictionary<IntPtr, object>();
        static long _letzterHandle = 0x1000;

        internal static IntPtr Registriere(object objekt)
        {
            var handle = new IntPtr(Interlocked.Increment(ref _letzterHandle));
            lock (_objekte) _objekte[handle] = objekt;
            return handle;
        }

        static object Objekt(IntPtr handle)
        {
            if (handle == IntPtr.Zero) return null;
            lock (_objekte) return _objekte[handle];
        }

        /// <summary>The method of the class's binding whose name and JNI signature fit.</summary>
        public static IntPtr GetMethodID(IntPtr kls, string name, string signature)
        {
            var typ = ((Java.Lang.Class)Objekt(kls)).Typ;
            var parameter = ParameterTypen(signature);
            // The name is matched ignoring case and the return type is not compared, while JNI's
            // GetMethodID needs the exact name and full signature.
            var methode = typ.GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m =>
                string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase)
                && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(parameter));
            if (methode == null)
                throw new Java.Lang.Exception("NoSuchMethodError: " + name + signature);
            return Registriere(methode);
        }

        static List<Type> ParameterTypen(string signature)
        {
            var typen = new List<Type>();
            int i = 1;
            while (signature[i] != ')')
            {
                int anfang = i;
                while (signature[i] == '[') i++;
                i = signature[i] == 'L' ? signature.IndexOf(';', i) + 1 : i + 1;
                typen.Add(JavaTyp(signature.Substring(anfang, i - anfang)));
            }
            return typen;
        }

        static Type JavaTyp(string deskriptor)
        {
            switch (deskriptor)
            {
                case "Ljava/io/InputStream;": return typeof(System.IO.Stream);
                case "C": return typeof(char);
            }
            if (deskriptor.StartsWith("["))
                return JavaTyp(deskriptor.Substring(1)).MakeArrayType();
            // Only InputStream, char and arrays of them resolve; JNI accepts any valid descriptor.
            throw new Java.Lang.Exception("no binding for " + deskriptor);
        }

        public static IntPtr NewArray(char[] array)
        {
            return array == null ? IntPtr.Zero : Registriere((char[])array.Clone());
        }

        public static void CopyArray(IntPtr src, char[] dest)
        {
            var quelle = (char[])Objekt(src);
            Array.Copy(quelle, dest, Math.Min(quelle.Length, dest.Length));
        }

        public static void DeleteLocalRef(IntPtr handle)
        {
            if (handle != IntPtr.Zero)
                lock (_objekte) _objekte.Remove(handle);
        }

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms)
        {
            var methode = (MethodInfo)Objekt(jmethod);
            try
            {
                methode.Invoke(Objekt(jobject), parms.Select(p => Objekt(p.Referenz)).ToArray());
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    /// <summary>
    /// Called when the app starts (and from Resource.Designer.cs): hands the app's ids on to the
    /// libraries by calling the app's Resource.UpdateIdValues once.
    /// </summary>
    public static class ResourceIdManager
    {
        static bool _erledigt;

        public static void UpdateIdValues()
        {
            var app = StandIn.Geraet.Aktuell?.App;
            if (_erledigt || app == null) return;
            _erledigt = true;
            app.Resource.GetMethod("UpdateIdValues", BindingFlags.Public | BindingFlags.Static)?.Invoke(null, null);
        }
    }
}
