/*
 * Declares TestDelegate, a parameterless void delegate, in the FakeNunit namespace.
 */
namespace AlreVan.GameCommon.FakeNunit {
public delegate void TestDelegate();

}
