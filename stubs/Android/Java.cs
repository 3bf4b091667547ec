// Plain stand-in for the Android framework (Java.* base types and Android.Runtime): written from this project's calls.
using System;

namespace Java.Lang
{
    public partial class Object : IDisposable
    {
        public Object()
        {
        }

        /// <summary>
        /// The handle and ownership are ignored, so no Java peer exists, while the binding's Object
        /// wraps the given JNI reference.
        /// </summary>
        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
        {
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposing releases nothing here, whereas the binding drops its Java peer reference.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public partial class Throwable : System.Exception
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }

        public Throwable(string message, Throwable cause) : base(message, cause)
        {
        }
    }

    public partial class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }

        public Exception(string message, Throwable cause) : base(message, cause)
        {
        }
    }

    public partial class IllegalStateException : Exception
    {
        public IllegalStateException(string message) : base(message)
        {
        }
    }
}

namespace Java.IO
{
    public partial class IOException : Java.Lang.Exception
    {
        public IOException()
        {
        }

        public IOException(string message) : base(message)
        {
        }

        public IOException(string message, Java.Lang.Throwable cause) : base(message, cause)
        {
        }
    }
}

namespace Java.Net
{
    public partial class UnknownHostException : Java.IO.IOException
    {
        public UnknownHostException()
        {
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public partial class GeneratedEnumAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public partial class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }

        public bool IsApplication { get; set; }
    }

    public static partial class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
