// Replacement for OpenOffice's CLI-UNO bridge (uno.*, unoidl.com.sun.star.*), which no registry serves and
// which has no build for this machine: only the members that ConvertToPDF.cs calls. A loaded component is
// bound to its file; storeToURL hands it to Debian's LibreOffice (LibreOffice.cs) with the FilterName given.
using System;
using System.IO;
using System.Linq;
using StandIn;
using unoidl.com.sun.star.beans;
using unoidl.com.sun.star.frame;
using unoidl.com.sun.star.lang;
using unoidl.com.sun.star.uno;

namespace uno
{
    public class Any
    {
        public readonly object Value;

        public Any(object value)
        {
            Value = value;
        }
    }
}

namespace uno.util
{
    public class Bootstrap
    {
        public static XComponentContext bootstrap()
        {
            return new Office();
        }
    }

    /// <summary>
    /// The office as the bridge reaches it: context, service manager and desktop in one.
    /// </summary>
    class Office : XComponentContext, XMultiServiceFactory, XComponentLoader
    {
        public object getServiceManager()
        {
            return this;
        }

        public object createInstance(string aServiceSpecifier)
        {
            return aServiceSpecifier == "com.sun.star.frame.Desktop" ? this : null;
        }

        /// <summary>
        /// Frame name, search flags and load arguments are ignored in this stub; UNO's desktop
        /// applies them when it loads the document.
        /// </summary>
        public XComponent loadComponentFromURL(string URL, string TargetFrameName, int SearchFlags, PropertyValue[] Arguments)
        {
            return new Component(URL);
        }
    }

    /// <summary>
    /// A loaded document; its URL is turned back into a path as the inverse of ConvertToPDF's PathConverter.
    /// </summary>
    class Component : OpenDocument, XComponent, XStorable
    {
        public Component(string URL) : base(ToPath(URL)) { }

        static string ToPath(string URL)
        {
            return URL.Substring("file:///".Length).Replace('/', Path.DirectorySeparatorChar);
        }

        public void storeToURL(string URL, PropertyValue[] Arguments)
        {
            Func<string, object> fnArgument = strName => Arguments.Where(p => p != null && p.Name == strName).Select(p => p.Value.Value).FirstOrDefault();
            string strDestination = ToPath(URL);
            if (File.Exists(strDestination) && !true.Equals(fnArgument("Overwrite")))
                throw new IOException("The file exists and Overwrite is not set: " + strDestination);
            ExportToPdf(strDestination, (string)fnArgument("FilterName"));
        }

        /// <summary>
        /// Empty in this stub; in UNO, dispose closes the document and releases it.
        /// </summary>
        public void dispose() { }
    }
}

namespace unoidl.com.sun.star.uno
{
    public interface XComponentContext
    {
        object getServiceManager();
    }
}

namespace unoidl.com.sun.star.lang
{
    public interface XMultiServiceFactory
    {
        object createInstance(string aServiceSpecifier);
    }

    public interface XComponent
    {
        void dispose();
    }
}

namespace unoidl.com.sun.star.frame
{
    using unoidl.com.sun.star.beans;
    using unoidl.com.sun.star.lang;

    public interface XComponentLoader
    {
        XComponent loadComponentFromURL(string URL, string TargetFrameName, int SearchFlags, PropertyValue[] Arguments);
    }

    public interface XStorable
    {
        void storeToURL(string URL, PropertyValue[] Arguments);
    }
}

namespace unoidl.com.sun.star.beans
{
    public class PropertyValue
    {
        public string Name;
        public global::uno.Any Value;
    }
}

// imported by ConvertToPDF.cs, nothing of theirs is called
namespace unoidl.com.sun.star.sheet { }
namespace unoidl.com.sun.star.text { }
namespace unoidl.com.sun.star.drawing { }
namespace unoidl.com.sun.star.presentation { }
