/*
 * Static logging entry points for method start, method end, info, error and verbose messages. Each
 * takes the calling object, and caller-info attributes supply the caller's file path, line number
 * and member name. As shown, every method body is empty, so calls have no effect.
 */
using System;
using System.Runtime.CompilerServices;

namespace ElvaFen.Models.Log
{
    public class DebugLog
    {
        /// <summary>
        /// Callers pass only the object. Leave the caller-info parameters at their defaults,
        /// because an explicit argument replaces the call site's own file, line and member.
        /// </summary>
        public static void Start(
            object classObject,
            [CallerFilePath] string file = "",
            [CallerLineNumber] int line = 0,
            [CallerMemberName] string member = "")
        {
        }

        public static void End(
            object classObject,
            [CallerFilePath] string file = "",
            [CallerLineNumber] int line = 0,
            [CallerMemberName] string member = "")
        {
        }

        public static void Info(
            object classObject,
            string message,
            [CallerFilePath] string file = "",
            [CallerLineNumber] int line = 0,
            [CallerMemberName] string member = "")
        {
        }

        /// <summary>
        /// The exception comes before the optional message, so a call such as Error(this, e) can
        /// pass just the exception.
        /// </summary>
        public static void Error(
            object classObject,
            Exception exception,
            string message = "",
            [CallerFilePath] string file = "",
            [CallerLineNumber] int line = 0,
            [CallerMemberName] string member = "")
        {
        }

        public static void Verbose(
            object classObject,
            string message,
            [CallerFilePath] string file = "",
            [CallerLineNumber] int line = 0,
            [CallerMemberName] string member = "")
        {
        }
    }
}
