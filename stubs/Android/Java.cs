// Stand-in of the Java.* bindings of Mono.Android (Java.Lang, Java.IO, Java.Util, Java.Net): only the members
// ElvaFen.Droid calls. Every bound class derives from Java.Lang.Object; Throwable is a System.Exception.
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        /// <summary>
        /// Nothing is released here, unlike Mono.Android, where Dispose releases the reference to
        /// the Java instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class Throwable : Exception
    {
        public Throwable(string message) : base(message)
        {
        }
    }

    public class Error : Throwable
    {
        public Error(string message) : base(message)
        {
        }
    }

    public class VirtualMachineError : Error
    {
        public VirtualMachineError(string message) : base(message)
        {
        }
    }

    public class OutOfMemoryError : VirtualMachineError
    {
        public OutOfMemoryError(string message) : base(message)
        {
        }
    }

    public class RuntimeException : Throwable
    {
        public RuntimeException(string message) : base(message)
        {
        }
    }

    public static class JavaSystem
    {
        public static void Gc()
        {
            // This collects the .NET heap; Mono.Android's Gc asks the Java VM to collect.
            GC.Collect();
        }
    }
}

namespace Java.IO
{
    public interface ISerializable
    {
    }

    public class File : Java.Lang.Object
    {
        readonly string _path;

        public File(string pathname)
        {
            _path = pathname;
        }

        public string AbsolutePath => System.IO.Path.GetFullPath(_path);

        public string Path => _path;
    }
}

namespace Java.Util
{
    public class ArrayList : Java.Lang.Object, Java.IO.ISerializable, System.Collections.IEnumerable
    {
        readonly System.Collections.Generic.List<Java.Lang.Object> _items = new System.Collections.Generic.List<Java.Lang.Object>();

        public bool Add(Java.Lang.Object item)
        {
            _items.Add(item);
            return true;
        }

        public System.Collections.IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
}

namespace Java.Net
{
    // The namespace is imported by ElvaFen.Droid (ApplicationLinkManager.cs); a namespace exists only through a type.
    public class URI : Java.Lang.Object
    {
    }
}
