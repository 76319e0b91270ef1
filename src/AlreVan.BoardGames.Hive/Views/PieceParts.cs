/*
 * Holds the two visuals that draw one piece, a tile model and an insect visual, and keeps them on
 * the piece's board space. The constructor builds both and places them on the piece's current
 * space. MoveToSpace repositions them instantly, gives both the same pick id for the space and
 * raises MovementFinished. AppendSpaceAnimations instead adds timed position steps for one
 * space-to-space hop to a shared Timeline. Both keep the insect visible only while the piece is
 * the top occupant of its space.
 */
using System;
using Microsoft.Xna.Framework;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.GameCommon;
using AlreVan.GameCommon.Animations;
using AlreVan.BoardGames.Hive.GamePieces;
using Microsoft.Xna.Framework.Graphics;


namespace AlreVan.BoardGames.Hive.Views
{
	class PieceParts
	{
		/// <summary>
		/// Time for one hop. Each hop is split into two animations of half this, 0.125 s each at
		/// the default.
		/// </summary>
		public static float spaceMoveSeconds = 0.25f;

		public event EventHandler<EventArgs> MovementFinished;

		public ModelVisual Tile
		{
			get;
			private set;
		}

		public Visual3D Insect
		{
			get;
			private set;
		}



		public IHiveGamePiece GamePiece
		{
			get;
			private set;
		}



		public PieceParts(HiveBoard Board, IHiveGamePiece GamePiece)
		{
			this.Tile = new ModelVisual();
			this.Tile.Model = MotiveUtil.LoadContent<Model>(@"Models\Tile\tile");
			this.Tile.Color = HiveBoardView.ArmyToColor(GamePiece.Owner);
			this.Tile.TexturesEnabled = false;

			// GamePiece must be set before UpdateInsectModel, which reads its owner and type, and
			// the insect must exist before MoveToSpace positions it; Empty is passed because there
			// is no previous space.
			this.GamePiece = GamePiece;
			UpdateInsectModel();

			this.MoveToSpace(Board, BoardCoord2D.Empty, GamePiece.Space.Coord, GamePiece.Level);
		}

		public void UpdateInsectModel()
		{
			// Rebuilds the insect for the current display mode, carrying over visibility, position
			// and rotation from the visual it replaces. On the first call, with no insect yet, it
			// starts visible at the origin with no rotation.
			switch(((HiveGameData)GameBase.Game.Data).DisplayMode)
			{
				// Classic and Carbon draw the insect as a flat 1.65 by 1.65 sprite quad cut from a
				// shared sheet and drawn on top; every other mode uses a cell-shaded 3D model.
				case HiveDisplayMode.Classic:
				case HiveDisplayMode.Carbon:
					Quad insect = new Quad();
					insect.IsVisible = (this.Insect != null) ? this.Insect.IsVisible : true;
					insect.Position = (this.Insect != null) ? this.Insect.Position : Vector3.Zero;
					insect.Rotation = (this.Insect != null) ? this.Insect.Rotation : Quaternion.Identity;
					insect.AlwaysOnTop = true;
					insect.Width = 1.65f;
					insect.Depth = 1.65f;

					insect.TextureBounds = Views.Tile.PieceTypeToTextureBounds(this.GamePiece.Owner, this.GamePiece.PieceType, false, true);
					insect.Texture = new ResourceTextureResolver("Textures/2dTiles/tilesprites");
					this.Insect = insect;
					break;
				case HiveDisplayMode.Standard:
				default:

					ModelVisual realInsect = new ModelVisual();
					realInsect.IsVisible = (this.Insect != null) ? this.Insect.IsVisible : true;
					realInsect.Position = (this.Insect != null) ? this.Insect.Position : Vector3.Zero;
					realInsect.Rotation = (this.Insect != null) ? this.Insect.Rotation : Quaternion.Identity;
					realInsect.UseCellShading = true;
					realInsect.IsHighlighted = false;

					realInsect.Model = HiveBoardView.GamePieceToModel(this.GamePiece);
					this.Insect = realInsect;
					break;
			}
		}

		public void AppendSpaceAnimations(HiveBoard Board, BoardCoord2D StartingSpace, BoardCoord2D PreviousSpace, BoardCoord2D SpaceCoord, Timeline FullAnimation)
		{
			// The row difference picks the hop shape; a hop whose rows differ by neither 1 nor 2
			// adds no animation and only updates visibility.
			int dy = PreviousSpace.Y - SpaceCoord.Y;
			Vector3 previousTrueSpacePos = HiveBoardView.BoardCoordToPosition(PreviousSpace);
			Vector3 destTrueSpacePos = HiveBoardView.BoardCoordToPosition(SpaceCoord);
			float ratioX = 0f;
			float ratioZ = 0f;

			if (Math.Abs(dy) == 1)
			{
				BoardCoord2D changeDestCoord;
				if (dy == 1)
				{
					changeDestCoord = BoardCoord2D.Get(SpaceCoord.X, SpaceCoord.Y + 2);
				}
				else
				{
					changeDestCoord = BoardCoord2D.Get(SpaceCoord.X, SpaceCoord.Y - 2);
				}


				// Looks two rows from the destination on the previous space's side. If the board
				// has that space and it is not where the move began, the midpoint goes 33% along X
				// and all the way along Z; otherwise it goes 67% along X and not along Z. From
				// (0,0,0) to (3,0,3) that gives (0.99,0,3) or (2.01,0,0).
				if (changeDestCoord != StartingSpace && Board.GetSpace(changeDestCoord) != null)
				{
					ratioX = 0.33f;
					ratioZ = 1.0f;
				}
				else
				{
					ratioX = 0.67f;
					ratioZ = 0.0f;
				}

				float deltaX = (destTrueSpacePos.X - previousTrueSpacePos.X) * ratioX;
				float deltaZ = (destTrueSpacePos.Z - previousTrueSpacePos.Z) * ratioZ;

				Vector3FromToByAnimation animation = Factory<Vector3FromToByAnimation>.Create();
				animation.TargetProperty = "Position";
				// The waypoint's height is fixed at 0, while the final target comes straight from
				// BoardCoordToPosition.
				animation.To = new Vector3(previousTrueSpacePos.X + deltaX, 0f, previousTrueSpacePos.Z + deltaZ);
				animation.Duration = TimeSpan.FromSeconds(spaceMoveSeconds / 2f);
				FullAnimation.Add(animation);

				Vector3FromToByAnimation animation2 = Factory<Vector3FromToByAnimation>.Create();
				animation2.TargetProperty = "Position";
				animation2.To = destTrueSpacePos;
				animation2.Duration = TimeSpan.FromSeconds(spaceMoveSeconds / 2f);
				FullAnimation.Add(animation2);
			}
			else if (Math.Abs(dy) == 2)
			{
				// Here the sideways offset is a fixed half unit of world X rather than a share of
				// the distance, and Z goes halfway.
				ratioX = 0.5f;
				float deltaZ = (destTrueSpacePos.Z - previousTrueSpacePos.Z) * 0.5f;
				
				BoardCoord2D changeDestCoord;
				if (deltaZ < 0)
				{
					// Moving forward
					changeDestCoord = BoardCoord2D.Get(SpaceCoord.X + (Math.Abs(SpaceCoord.Y) % 2), SpaceCoord.Y + 1);
				}
				else
				{
					// Moving back
					changeDestCoord = BoardCoord2D.Get(SpaceCoord.X + (Math.Abs(SpaceCoord.Y) % 2), SpaceCoord.Y - 1);
				}

				// If the neighbouring space beside the path exists and is not the start, the
				// waypoint swings to the other side: from X 4 it goes to 3.5 instead of 4.5.
				if (changeDestCoord != StartingSpace && Board.GetSpace(changeDestCoord) != null)
				{
					ratioX *= -1;
				}

				Vector3FromToByAnimation animation = Factory<Vector3FromToByAnimation>.Create();
				animation.TargetProperty = "Position";
				animation.To = new Vector3(previousTrueSpacePos.X + ratioX, 0f, previousTrueSpacePos.Z + deltaZ);
				animation.Duration = TimeSpan.FromSeconds(spaceMoveSeconds / 2f);
				FullAnimation.Add(animation);

				Vector3FromToByAnimation animation2 = Factory<Vector3FromToByAnimation>.Create();
				animation2.TargetProperty = "Position";
				animation2.To = destTrueSpacePos;
				animation2.Duration = TimeSpan.FromSeconds(spaceMoveSeconds / 2f);
				FullAnimation.Add(animation2);
			}
			// The insect is shown only while this piece is on top of its space.
			this.Insect.IsVisible = (this.GamePiece.Space.GetTopOccupant() == this.GamePiece);
		}

		public void MoveToSpace(HiveBoard Board, BoardCoord2D PreviousSpace, BoardCoord2D SpaceCoord, int Level)
		{
			this.Insect.Position = PieceParts.GetInsectPosition(SpaceCoord, Level);
			this.Tile.Position = PieceParts.GetTilePosition(SpaceCoord, Level);
			// Tile and insect share the pick id derived from the coordinate, so picking either one
			// selects the same space.
			Color pickId = HiveMousePickingEncoder.GeneratePickId(SpaceCoord);
			this.Insect.PickID = pickId;
			this.Tile.PickID = pickId;
			// Handlers run before the insect's visibility is updated.
			if (MovementFinished != null)
			{
				MovementFinished(this, EventArgs.Empty);
			}
			this.Insect.IsVisible = (this.GamePiece.Space.GetTopOccupant() == this.GamePiece);
		}

		public static Vector3 GetInsectPosition(BoardCoord2D spaceCoord, float level)
		{
			// Height grows linearly with stack level, so level 2 sits 2 × levelMult above the
			// board position; GetTilePosition uses the same formula.
			return HiveBoardView.BoardCoordToPosition(spaceCoord) + new Vector3(0f, level * HiveBoardView.levelMult, 0f);
		}

		public static Vector3 GetTilePosition(BoardCoord2D spaceCoord, float level)
		{
			return HiveBoardView.BoardCoordToPosition(spaceCoord) + new Vector3(0f, level * HiveBoardView.levelMult, 0f);
		}
	}
}
