/*
 * Drives the generator through its starter's "New Dungeon" button, one frame at a time, and checks
 * the drawn level against TileMap. The tests also check the count of rejected rooms, the cells
 * picked for doors, and the save, load and print round trips. Logged text is searched for the
 * "Error" and "Warning" lines that scripts produce.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Dungeon;
using Assets.Scripts.Dungeon.RoomTypes;
using UnityEngine;
using Xunit;

public class DungeonTests : SceneTest
{
    private static DungeonGenerator Generator => DungeonGenerator.Instance;

    private static DungeonStarter Starter => (DungeonStarter)Object.FindObjectOfType(typeof(DungeonStarter));

    // Every non-Blank cell of TileMap has exactly one live tile named after it, and no tile stands
    // anywhere else.
    private static void AssertEachCellDrawnOnce()
    {
        var cells = new List<string>();
        // Each name is built as "X:{x}_Y:0_Z:{y}", so map row y is matched against the tile's Z:
        // the cell at x=3, y=7 must be drawn as "X:3_Y:0_Z:7".
        for (var x = 0; x < Generator.Size.x; x++)
            for (var y = 0; y < Generator.Size.y; y++)
                if (Generator.TileMap[x, y] != Room.Tiles.Blank)
                    cells.Add(string.Format("X:{0}_Y:0_Z:{1}", x, y));

        var tiles = Children("Rooms").Concat(Children("Hallways")).SelectMany(room => room.transform.Cast<Transform>()).Select(tile => tile.name);
        // The sorted lists differ if a cell is drawn twice, is left undrawn, or if a tile stands
        // where the map is Blank.
        Assert.Equal(cells.OrderBy(c => c), tiles.OrderBy(t => t));
    }

    [Fact]
    public void NewDungeonDrawsRoomsJoinedByHallwaysWithEachCellOnce()
    {
        Scene.RunFrame();
        Click("New Dungeon");
        // The extra frames let the new tiles' scripts reach Start, where DestroyOnLoad removes the
        // wall tiles at doors, before anything is counted.
        Frames(2);

        var rooms = Children("Rooms").Count;
        Assert.True(rooms > 2, rooms + " rooms");
        // One hallway for each room after the first, so 5 rooms must come with 4 hallways.
        Assert.Equal(rooms - 1, Children("Hallways").Count);
        AssertEachCellDrawnOnce();
        // Exceptions thrown in Start, Update or OnGUI are logged as errors rather than raised, so
        // they are caught by searching the log.
        Assert.DoesNotContain("Error", Log.ToString());
    }

    [Fact]
    public void NewDungeonAgainLeavesNoneOfTheFirstLevel()
    {
        Scene.RunFrame();
        Click("New Dungeon");
        Frames(2);
        var first = Children("Rooms").Concat(Children("Hallways")).ToList();

        Click("New Dungeon");
        Frames(2);

        // A destroyed object tests false, so every room and hallway of the first level must be
        // gone after the second click.
        Assert.All(first, room => Assert.False(room));
        AssertEachCellDrawnOnce();
        Assert.DoesNotContain("Error", Log.ToString());
    }

    [Fact]
    public void EachCandidateRoomIsPlacedOrCountedOnceAsRejected()
    {
        Scene.RunFrame();
        // The room limit is set so high that only MaxRoomIters bounds the candidates.
        Starter.MaxRooms = 1000;
        Click("New Dungeon");
        Scene.RunFrame();

        // The first room is not one of the candidates, so with the default 100 iterations and 8
        // rooms placed, 100 - 7 = 93 must be rejected.
        Assert.Equal(Starter.MaxRoomIters - (Children("Rooms").Count - 1), Generator.RejectedRooms);
    }

    [Fact]
    public void RoomPastTheMapsEdgeIsRejectedCountedAndLogged()
    {
        Scene.RunFrame();
        // On a 10 by 10 map, the single candidate is expected to cross the edge, leaving only the
        // first room and no hallway.
        Starter.Width = Starter.Height = 10;
        Starter.MinRoomSize = 4;
        Starter.MaxRoomSize = 6;
        Starter.MaxRoomIters = 1;
        Click("New Dungeon");
        Scene.RunFrame();

        Assert.Equal(1, Generator.RejectedRooms);
        Assert.Single(Children("Rooms"));
        Assert.Empty(Children("Hallways"));
        Assert.Contains("Warning: Out of bounds of level", Log.ToString());
    }

    [Fact]
    public void DoorCellsAreTwoWallCellsOfTheirSideBetweenTheCorners()
    {
        // Between the corners, the north and south walls span x = 1 to 2 and the east and west
        // walls span y = 1 to 3, so a north door can only start at x = 1, and an east door at y =
        // 1 or 2.
        var room = new EmptyRoom(4, 5);
        // Twenty draws for each side, since every pick is random.
        for (var i = 0; i < 20; i++)
        {
            AssertDoor(room, room.RandNorthernWall, 1, 0, Room.Tiles.NWall);
            AssertDoor(room, room.RandSoutherWall, 1, 0, Room.Tiles.SWall);
            AssertDoor(room, room.RandEasternWall, 0, 1, Room.Tiles.EWall);
            AssertDoor(room, room.RandWesternWall, 0, 1, Room.Tiles.WWall);
        }
    }

    private static void AssertDoor(Room room, Vector2Int door, int alongX, int alongY, Room.Tiles wall)
    {
        Assert.Equal(wall, room._tiles[door.x, door.y]);
        // The second door cell is one step along the wall: along x for north and south, and along
        // y for east and west.
        Assert.Equal(wall, room._tiles[door.x + alongX, door.y + alongY]);
    }

    [Fact]
    public void SavedMapHasAColumnALineAndLoadsBack()
    {
        Scene.RunFrame();
        Click("New Dungeon");
        var saved = Generator.TileMap;
        var size = Generator.Size;
        var path = string.Format(@".\{0}_Current_Map_Save.txt", Generator.Name);
        var symbols = new Dictionary<Room.Tiles, char>
        {
            {Room.Tiles.Blank, 'x'}, {Room.Tiles.Floor, '.'}, {Room.Tiles.Corner, 'C'},
            {Room.Tiles.NWall, 'N'}, {Room.Tiles.EWall, 'E'}, {Room.Tiles.SWall, 'S'}, {Room.Tiles.WWall, 'W'}
        };
        try
        {
            // This starts Notepad's stand-in, which must be on PATH.
            Generator.WriteCellsToFileOnDisk();
            var lines = File.ReadAllLines(path);
            // The save writes one line per map column x, holding that column's y cells, so a 60 by
            // 60 map gives 60 lines of 60 symbols.
            Assert.Equal(size.x, lines.Length);
            for (var x = 0; x < size.x; x++)
                Assert.Equal(string.Concat(Enumerable.Range(0, size.y).Select(y => symbols[saved[x, y]])), lines[x]);

            // The map is first shrunk to 1 by 1, so the load must restore the size as well as the
            // cells.
            Generator.DungeonGeneratorSetter(1, 1, Generator.Name, 4, 5, 1, 1, 1);
            Generator.SetDefaultCells();
            Generator.LoadCellsToArrayFromFileOnDisk();

            Assert.Equal(size, Generator.Size);
            Assert.Equal(saved, Generator.TileMap);
        }
        finally
        {
            // The file is removed even when an assertion above fails.
            File.Delete(path);
        }
    }

    [Fact]
    public void PrintShowsEveryCellsTileName()
    {
        Scene.RunFrame();
        Click("New Dungeon");
        // Only what is logged after this point is compared.
        var printedBefore = Log.ToString().Length;

        Generator.PrintCurrentCellMap();

        // The expected text is every tile name run together, in the order Cast walks a 2D array,
        // with y varying fastest.
        Assert.Equal(string.Concat(Generator.TileMap.Cast<Room.Tiles>()), Log.ToString().Substring(printedBefore));
    }
}
