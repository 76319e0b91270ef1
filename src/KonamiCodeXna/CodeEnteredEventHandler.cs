/*
 * Declares the handler signature for the code-entered event, which carries the sender and its
 * event arguments.
 */
using Microsoft.Xna.Framework.Input;

namespace KonamiCodeXna
{
    public delegate void CodeEnteredEventHandler(object sender, KonamiCodeEventArgs e);
}
