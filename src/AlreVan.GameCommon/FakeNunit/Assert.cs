using System;

namespace AlreVan.GameCommon.FakeNunit {
/// <summary>
/// NUnit-style assertions for the game's own checks: a failed one is logged and thrown.
/// </summary>
public static class Assert {

    public static void Fail(string message) {
        // The failure is logged before the throw, so it reaches the log even if the exception is
        // caught.
        Logger.log(LogLevel.ERROR, "Assertion failed: " + message);
        // This is an InvalidOperationException, so handlers catching that type also catch failed
        // assertions.
        throw new InvalidOperationException(message);
    }

    public static void True(bool condition, string message) {
        if (!condition)
            Fail(message);
    }

    public static void False(bool condition, string message) {
        if (condition)
            Fail(message);
    }

    public static void NotNull(object value, string message) {
        if (value == null)
            Fail(message);
    }
}

}
