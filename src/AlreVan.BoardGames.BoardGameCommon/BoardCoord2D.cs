/*
 * Represents a value-typed integer board coordinate. Equality, ordering and hashing all derive
 * from X and Y, which never change after construction. Every Get call builds a new instance, so
 * code must compare coordinates with == or Equals rather than by reference. The type also writes
 * itself to XML and to network packets, and reads itself back from them, keeping X before Y in
 * each format.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Xna.Framework.Steam.Net;
using AlreVan.GameCommon;
using System.IO;

namespace AlreVan.BoardGames.BoardGameCommon
{
    public class BoardCoord2D : IBoardCoord2D<int>, IBoardCoord, IComparable
    {
        #region Fields

        /// <summary>
        /// used to calcualte the hash code
        /// </summary>
        private const int SOME_PRIME = 37;
        /// <summary>
        /// Computed once in the constructor. Because x and y are fixed, it always agrees with
        /// Equals.
        /// </summary>
        private int hashCode;
        private int x;
        private int y;
        private string toString;

        #endregion Fields

        #region Properties

        public int X
        {
            get { return x; }
        }
        public int Y
        {
            get { return y; }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        private BoardCoord2D(int X, int Y)
        {
            x = X;
            y = Y;
            toString = null;
            hashCode = CalculateHash(X, Y);
            InvalidateStringRepresentation();
        }

        private static int CalculateHash(int X, int Y)
        {
            // Example for (1, 2): 17*37+1 = 630, then 630*37+2 = 23312.
            int hash = 17;
            hash = hash * SOME_PRIME + X;
            hash = hash * SOME_PRIME + Y;
            return hash;
        }

        #endregion Constructors

        #region Static Fields
        /// <summary>
        /// Any coordinate built as Get(short.MinValue, short.MinValue) compares equal to Empty,
        /// since equality is by value.
        /// </summary>
        public static BoardCoord2D Empty = Get(short.MinValue, short.MinValue);
        #endregion

        private static Dictionary<int, Dictionary<int, BoardCoord2D>> coordLookup;

        private static void Put(BoardCoord2D Coord)
        {
        }

        /// <summary>
        /// Allocates a fresh instance on every call.
        /// </summary>
        public static BoardCoord2D Get(int X, int Y)
        {
            return new BoardCoord2D(X,Y);
        }


        #region Methods

        public override string ToString()
        {
            if (toString == null)
            {
                // The string is built on the first call and reused afterwards.
                toString = "BoardCoord2D(" + x + ", " + y + ")";
            }

            return toString;
        }
        #endregion

        #region Methods

        private void InvalidateStringRepresentation()
        {
            toString = null;
        }

        #endregion Methods

        #region IComparable Members

        /// <summary>
        /// Orders by X first, then Y, so (1, 5) sorts before (2, 0). A non-BoardCoord2D argument
        /// fails the cast, and a null argument fails when reading its x.
        /// </summary>
        public int CompareTo(object obj)
        {
            BoardCoord2D toCompare = (BoardCoord2D)obj;
            if (x < toCompare.x)
            {
                return -1;
            }
            else if (x == toCompare.x)
            {
                if (y < toCompare.y)
                {
                    return -1;
                }
                else if (y == toCompare.y)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else
            {//x > toCompare.x
                return 1;
            }
        }

        #endregion IComparable Members


        #region An Interesting List of Methods

        public override bool Equals(object other)
        {
            // The null and type checks run first so that CompareTo's cast cannot throw here.
            return other != null && other is BoardCoord2D && CompareTo(other) == 0;
        }




        #endregion An Interesting List of Methods

        #region Methods

        /// <summary>
        /// Finds the distance from one coordinate to another.
        /// </summary>
        /// <param name="coordOne"></param>
        /// <param name="coordTwo"></param>
        /// <returns></returns>
        public static double Distance(BoardCoord2D coordOne, BoardCoord2D coordTwo)
        {
            int y = Math.Abs(coordOne.Y - coordTwo.Y);
            int x = Math.Abs(coordOne.X - coordTwo.X);
            // Straight-line distance: (0, 0) to (3, 4) gives sqrt(9 + 16) = 5.
            return Math.Sqrt(((y * y) + (x * x)));
        }
        #endregion

        #region Required Methods


        /// <summary>
        /// Returns the hash cached at construction.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return hashCode;
            }
        }

        #endregion Required Methods

        #region Operator Overload Methods

        public static bool operator ==(BoardCoord2D bc1, BoardCoord2D bc2)
        {
            // The ReferenceEquals test covers both sides being null. After it, bc1 is known
            // non-null, and Equals handles a null bc2.
            return (ReferenceEquals(bc1, bc2) || (!ReferenceEquals(bc1, null) && bc1.Equals(bc2)));
        }

        public static bool operator !=(BoardCoord2D bc1, BoardCoord2D bc2)
        {
            return !(bc1 == bc2);
        }

        #endregion Operator Overload Methods

        #region IStringWritable Members

        /// <summary>
        /// Produces
        /// &lt;BoardCoord2D&gt;&lt;X&gt;..&lt;/X&gt;&lt;Y&gt;..&lt;/Y&gt;&lt;/BoardCoord2D&gt;, the
        /// layout loadXml expects.
        /// </summary>
        public void writeXml(XmlWriter writer)
        {
            writer.WriteStartElement("BoardCoord2D");
            writer.WriteStartElement("X");
            writer.WriteValue(x);
            writer.WriteEndElement();
            writer.WriteStartElement("Y");
            writer.WriteValue(y);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        #endregion

        public void WritePackets(PacketWriter packetWriter)
        {
            packetWriter.Write(X);
            packetWriter.Write(Y);
        }

        /// <summary>
        /// Reads the two integers in the same X-then-Y order that WritePackets writes them.
        /// </summary>
        public static BoardCoord2D ReadPackets(BinaryReader packetReader)
        {
            int x = packetReader.ReadInt32();
            int y = packetReader.ReadInt32();
            return Get(x, y);
        }


        /// <summary>
        /// Expects the reader to be on the BoardCoord2D start element. A missing X or Y child
        /// leaves that value at 0, and a wrong element name logs an error and returns (0, 0). The
        /// loop stops on the closing tag without consuming it.
        /// </summary>
        public static BoardCoord2D loadXml(XmlReader reader)
        {
            int X = 0;
            int Y = 0;

            if (reader.Name == "BoardCoord2D")
            {
                // Steps from the start element onto its first child.
                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    switch (reader.Name)
                    {
                        case("X"):
                        {
                            X = reader.ReadElementContentAsInt();
                            break;
                        }
                        case("Y"):
                        {
                            Y = reader.ReadElementContentAsInt();
                            break;
                        }
                        default:
                        {
                            Logger.log(LogLevel.Error, "While trying to load a BoardCoord2D's properties on a Hive board, could not understand node name: " + reader.Name);
                            // Advances past the unrecognised node so the loop makes progress.
                            reader.Read();
                            break;
                        }
                    }
                }
            }
            else
            {
                Logger.log(LogLevel.Error, "While trying to load a BoardCoord2D, could not understand node name: " + reader.Name);
            }

            return BoardCoord2D.Get(X,Y);
        }
    }
}
