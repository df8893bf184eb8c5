using UnityEngine;
using Random = System.Random;

namespace Assets.Scripts.Dungeon
{
    /// <summary>
    /// A rectangle of tiles for the level's TileMap. The _tiles array is indexed [x, y] in the
    /// room's own coordinates, and Position is the map cell of tile [0, 0]. The south wall is row
    /// y = 0, the north wall row y = Size.y-1, the west wall column x = 0 and the east wall column
    /// x = Size.x-1.
    /// </summary>
    public class Room
    {
        public enum Tiles
        {
            Blank,
            Wall,
            Floor,
            Corner,
            NWall,
            EWall,
            SWall,
            WWall,
            TestBlock
        }

        public enum RoomTypes
        {
            Empty,
            Hallway
        }

        private static readonly Random Random = new Random();

        public string Name { get; set; }
        public int RoomNumber { get; set; }
        public RoomTypes RoomType { get; set; }

        public Vector2Int Position { get; set; }
        public Vector2Int Size { get; protected set; }

        public Vector2Int DoorPosition1 { get; set; }
        public Vector2Int DoorPosition2 { get; set; }
        public Vector2Int DoorPositionForLinkedRoom1 { get; set; }
        public Vector2Int DoorPositionForLinkedRoom2 { get; set; }

        public Tiles[,] _tiles;

        // Each gives a cell of that wall, in the room's own coordinates, whose next cell along the
        // wall is a wall cell too, so a two-cell door never takes a corner.
        public Vector2Int RandNorthernWall
        {
            get { return new Vector2Int(RandDoorCell(Size.x), Size.y - 1); }
        }
        public Vector2Int RandSoutherWall
        {
            get { return new Vector2Int(RandDoorCell(Size.x), 0); }
        }
        public Vector2Int RandEasternWall
        {
            get { return new Vector2Int(Size.x - 1, RandDoorCell(Size.y)); }
        }
        public Vector2Int RandWesternWall
        {
            get { return new Vector2Int(0, RandDoorCell(Size.y)); }
        }

        private static int RandDoorCell(int wallLength)
        {
            // The cells between the corners run from 1 to wallLength-2, so the first door cell is
            // 1 to wallLength-3.
            return Random.Next(1, wallLength - 2);
        }
    }
}
