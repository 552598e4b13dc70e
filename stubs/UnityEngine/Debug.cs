// Stand-in for Unity's Debug (log lines go to the console; nothing is drawn) and UnityException.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// The context object is ignored here, while Unity's Console links the message to it.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => LogError(exception);
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0) { }
    }

    public class UnityException : Exception
    {
        public UnityException() : base("A Unity Runtime error occurred!") { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception innerException) : base(message, innerException) { }
    }
}
