// Stand-in for UnityEngine's Debug and UnityException (Unity is not here): errors go to stderr; logs and warnings only when BOWLING_LOG=1.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static bool Verbose => Environment.GetEnvironmentVariable("BOWLING_LOG") == "1";
        static void Write(string kind, object message) { lock (Console.Error) Console.Error.WriteLine(kind + (message == null ? "Null" : message.ToString())); }
        public static void Log(object message) { if (Verbose) Write("", message); }
        public static void LogWarning(object message) { if (Verbose) Write("Warning: ", message); }
        public static void LogError(object message) => Write("Error: ", message);
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}
