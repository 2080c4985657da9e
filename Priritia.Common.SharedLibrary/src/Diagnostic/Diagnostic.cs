using System;
using System.Diagnostics;
using System.Reflection;
using System.Security;

namespace Priritia.Common.SharedLibrary.Diagnostic
{
    public static class Diagnostic
    {
        #region MessageBox
        public static void MessageBox(string message)
        {
            // global:: is needed because Priritia.Common.SharedLibrary.System would otherwise
            // capture the System name from inside this namespace.
            global::System.Windows.MessageBox.Show(message);
        }
        #endregion MessageBox
        #region Caller

        /// <summary>
        /// Returns a name of a method that has called the method that's present on the the stack trace of the current thread.
        /// The search is started from the class represented by "<code>this</code>" object. All classes declared in the same namespace with <code>this</code> will
        /// be also skipped while detecting a caller method.
        /// </summary>
        /// <param name="boundaryClassType">Type of calling class.</param>
        /// <returns>Returns the method of the caller in a "*Class*.*Method*" format or "<code>_Unknown_</code>" if caller method could not be found.</returns>
        public static string GetCallerName(Type boundaryClassType)
        {
            try
            {
                // Returns null when no caller is found, and mb.DeclaringType then throws the
                // NullReferenceException handled below.
                var mb = GetCaller(boundaryClassType);
                return (mb.DeclaringType?.Name ?? "_UnknownClass_") + "." + mb.Name;
            }
            catch (NullReferenceException)
            {
                // Also reached when boundaryClassType is null, since GetCaller dereferences it
                // outside its own catch.
                return "_Unknown_";
            }
        }

        /// <summary>
        /// Returns a caller method of the base class that's of type "<code>boundaryClass</code>".
        /// The search is started from the class that's present in the current stack trace at the point where the class of type "<code>boundaryClass</code>" is being detected the first time.
        /// If the class of type "<code>boundaryClass</code>" is not found on the stack trace then the search is started from the class represented by "<code>this</code>" object.
        /// All classes declared in the same namespace with the class of type "<code>boundaryClass</code>" will
        /// be also skipped while detecting a caller method.
        /// </summary>
        /// <param name="boundaryClassType">Type of calling class.</param>
        /// <returns>MethodBase representing the caller method.</returns>
        public static MethodBase GetCaller(Type boundaryClassType)
        {
            try
            {
                // No file or line information is captured, only methods.
                var stackTrace = new StackTrace(false);

                // A frame matches only when both its namespace and its simple type name equal
                // these. Other types in the same namespace end the run.
                var nameSpace = boundaryClassType.Namespace;
                var name = boundaryClassType.Name;

                var isExactSearch = false;

                int i;
                // Finds the first run of frames in the boundary type and stops on the first frame
                // after it. With frames [Diagnostic.GetCaller, Logger.Write, Logger.Log, App.Run]
                // and boundary Logger, i stops at App.Run.
                for (i = 0; i < stackTrace.FrameCount; ++i)
                {
                    var frame = stackTrace.GetFrame(i);
                    if (frame != null)
                    {
                        var frameNamespace = frame.GetMethod().DeclaringType?.Namespace;
                        var frameName = frame.GetMethod().DeclaringType?.Name;

                        if (nameSpace == frameNamespace && name == frameName)
                        {
                            isExactSearch = true;
                        }
                        else
                        {
                            // Frames before the boundary type was first seen are passed over
                            // without stopping.
                            if (isExactSearch)
                            {
                                break;
                            }
                        }
                    }
                }

                // If the boundary type never appears, or nothing follows it, i reaches FrameCount
                // and null is returned.
                if (i < stackTrace.FrameCount)
                {
                    return stackTrace.GetFrame(i)?.GetMethod();
                }
            }
            catch (SecurityException)
            {
                // If there happens to be no permission to get the stack trace
                return null;
            }

            return null;
        }
        #endregion Caller
    }
}
