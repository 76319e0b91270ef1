using System;
using Xunit;

namespace Hive.Tests
{
    /// <summary>
    /// A test of the game signed in to the Steam stand-in (STEAMWORKS_STANDIN_USER set before the game starts).
    /// The game harness starts one game per test process, in DRM-free mode unless that variable is set, so
    /// these tests run in a test process of their own that OnlineSignedInTests starts with the variable set;
    /// in any other process they are skipped.
    /// </summary>
    public sealed class SignedInFactAttribute : FactAttribute
    {
        public const string UserVariable = "STEAMWORKS_STANDIN_USER";

        public SignedInFactAttribute()
        {
            // Setting Skip in the constructor marks every such test skipped. An empty value counts
            // the same as an unset one.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(UserVariable)))
                Skip = "runs in the signed-in test process that OnlineSignedInTests starts";
        }
    }
}
