/*
 * Builds the room's tile array by classing each cell from its position alone. A cell on both an
 * outer column and an outer row is a corner, other edge cells take their side's wall, and every
 * inner cell is floor.
 */
using UnityEngine;

namespace Assets.Scripts.Dungeon.RoomTypes
{
    /// <summary>
    /// A walled room: a corner at each corner, a wall along each side and floor inside.
    /// </summary>
    public class EmptyRoom : Room
    {
        public EmptyRoom(int width, int height)
        {
            Size = new Vector2Int(width, height);
            _tiles = new Tiles[width, height];

            for (var i = 0; i < width; i++)
            {
                for (var j = 0; j < height; j++)
                {
                    bool westOrEast = i == 0 || i == width - 1;
                    bool southOrNorth = j == 0 || j == height - 1;

                    // In a 4 by 5 room, cell [3, 2] lies only on the east column and gets EWall,
                    // while [3, 4] lies on the east column and the north row and gets Corner.
                    if (westOrEast && southOrNorth)
                        _tiles[i, j] = Tiles.Corner;
                    else if (i == 0)
                        _tiles[i, j] = Tiles.WWall;
                    else if (i == width - 1)
                        _tiles[i, j] = Tiles.EWall;
                    else if (j == 0)
                        _tiles[i, j] = Tiles.SWall;
                    else if (j == height - 1)
                        _tiles[i, j] = Tiles.NWall;
                    else
                        _tiles[i, j] = Tiles.Floor;
                }
            }
        }
    }
}
