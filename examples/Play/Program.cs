// Plays the engine's part for the game's scripts: builds the scene the game's scene would hold,
// then runs one frame for each line of standard input and prints one line after each frame.
//   (empty line)   a frame with no input
//   click LABEL    clicks that button
//   print, save, load   DungeonGenerator's PrintCurrentCellMap, WriteCellsToFileOnDisk and
//                  LoadCellsToArrayFromFileOnDisk
//   W, UpArrow D   the keys held in that frame
using System;
using System.Linq;
using Assets.Scripts.Dungeon;
using UnityEngine;

public static class Program
{
    private static readonly string[] SimpleTileNames =
    {
        "Tiles-Simple-3VerticalBoxes", "Tiles-Simple-4 Bolts", "Tiles-Simple-4Block", "Tiles-Simple-Box-and-Rivets",
        "Tiles-Simple-Box-Stack", "Tiles-Simple-ChamfBoxes", "Tiles-Simple-Diag-Inset", "Tiles-Simple-Diag",
        "Tiles-Simple-Greeble", "Tiles-Simple-GreebOval", "Tiles-Simple-Linear", "Tiles-Simple-Octogon",
        "Tiles-Simple-Pointed-Diamond", "Tiles-Simple-Rivet-Tris", "Tiles-Simple-TwoBolts", "Tiles-Simple-X"
    };

    public static void BuildScene()
    {
        new GameObject("Rooms");
        new GameObject("Hallways");

        var wallTile = Tile("WallTilePrefab");
        Tile("Face 1").parent = wallTile;
        Tile("Face 2").parent = wallTile;

        var main = new GameObject("_Main");
        var generator = main.AddComponent<DungeonGenerator>();
        generator.SimpleTilesPrefabs = Group("Simple Tiles", SimpleTileNames.Select(Tile).ToArray());
        generator.TestTilesPrefabs = Group("Test Tiles", Tile("testBlock"));
        generator.SpecialTilePrefabs = Group("Special Tiles", Tile("Corner 01"), wallTile);
        main.AddComponent<DungeonStarter>();

        new GameObject("Player").AddComponent<Controls>();
        new GameObject("Recorder").AddComponent<ControllerInput>();
    }

    // A blank placeholder tile: an empty mesh.
    private static Transform Tile(string name)
    {
        var tile = new GameObject(name);
        tile.AddComponent<MeshFilter>().mesh = new Mesh();
        return tile.transform;
    }

    private static Transform Group(string name, params Transform[] tiles)
    {
        var group = new GameObject(name).transform;
        foreach (var tile in tiles)
            tile.parent = group;
        return group;
    }

    public static void Main()
    {
        BuildScene();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.StartsWith("click "))
                Scene.Click(line.Substring("click ".Length));
            else if (line == "print")
                DungeonGenerator.Instance.PrintCurrentCellMap();
            else if (line == "save")
                DungeonGenerator.Instance.WriteCellsToFileOnDisk();
            else if (line == "load")
                DungeonGenerator.Instance.LoadCellsToArrayFromFileOnDisk();
            else
                Scene.HoldKeys(line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Enum.Parse<KeyCode>).ToArray());

            Scene.RunFrame();

            var player = Controls.Instance.transform.position;
            Console.WriteLine("t={0:0.00} player=({1:0.00}, {2:0.00}, {3:0.00}) buttons=[{4}] rooms={5} hallways={6}",
                Time.time, player.x, player.y, player.z, string.Join(", ", Scene.Buttons), Drawn("Rooms"), Drawn("Hallways"));
        }
    }

    private static int Drawn(string holder)
    {
        return GameObject.Find(holder).transform.Cast<Transform>().Count();
    }
}
