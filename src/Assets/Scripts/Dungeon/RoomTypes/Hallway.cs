using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Dungeon.RoomTypes
{
    /// <summary>
    /// The floor joining a room's two-cell door to the linked room's: the rectangle spanned by the
    /// four door cells.
    /// </summary>
    public class Hallway : Room
    {
        public Hallway(Vector2Int door1, Vector2Int door2, Vector2Int linkedDoor1, Vector2Int linkedDoor2)
        {
            var doors = new[] {door1, door2, linkedDoor1, linkedDoor2};
            int minX = doors.Min(d => d.x), minY = doors.Min(d => d.y);

            Position = new Vector2Int(minX, minY);
            Size = new Vector2Int(doors.Max(d => d.x) - minX + 1, doors.Max(d => d.y) - minY + 1);
            _tiles = new Tiles[Size.x, Size.y];

            for (var i = 0; i < Size.x; i++)
                for (var j = 0; j < Size.y; j++)
                    _tiles[i, j] = Tiles.Floor;
        }
    }
}
