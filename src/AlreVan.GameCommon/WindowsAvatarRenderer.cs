/*
 * Holds view and projection matrices; the constructor ignores its description argument.
 */
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon
{
	public class WindowsAvatarRenderer
	{
		public Matrix View
		{
			get;
			set;
		}
		
		public Matrix Projection
		{
			get;
			set;
		}
		
		public WindowsAvatarRenderer(WindowsAvatarDescription AvatarDescription)
		{
		}
	}
}
