/*
 * Holds two values of possibly different types in one mutable object, either of which can be
 * replaced later.
 */
namespace AlreVan.GameCommon
{
    /// <summary>
    /// Two values held together.
    /// </summary>
    public class Pair<T1, T2>
    {
        public T1 First { get; set; }
        public T2 Second { get; set; }

        public Pair(T1 First, T2 Second)
        {
            // The parameters share the properties' names, so "this." is needed to assign the
            // properties.
            this.First = First;
            this.Second = Second;
        }
    }
}
