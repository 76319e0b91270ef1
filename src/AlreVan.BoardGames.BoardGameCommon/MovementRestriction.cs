/*
 * Open set of movement restrictions; the protected constructor lets subclasses define further
 * static instances, with None holding 0.
 */
namespace AlreVan.BoardGames.BoardGameCommon
{
    public class MovementRestriction
    {
        public static readonly MovementRestriction None = new MovementRestriction(0);

        public int Value { get; private set;}

        protected MovementRestriction(int Value)
        {
            this.Value = Value;
        }
    }
}
