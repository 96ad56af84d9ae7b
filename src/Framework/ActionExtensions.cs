/*
 * Invokes a delegate only when something has subscribed, so a null event does nothing; Log hands
 * exceptions to Unity's console.
 */
using System;

public static class ActionExtensions {
    public static void SafeInvoke(this Action action) => action?.Invoke();

    public static void SafeInvoke<T>(this Action<T> action, T arg) => action?.Invoke(arg);
}

namespace Game {
    public static class Log {
        public static void Exception(Exception exception) => UnityEngine.Debug.LogException(exception);
    }
}
