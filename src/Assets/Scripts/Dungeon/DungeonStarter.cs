/*
 * Draws a "New Dungeon" button on every GUI pass and, in the pass where it is clicked, hands the
 * public settings below to the shared generator, resets its cells and then restarts the game, in
 * that order.
 */
using UnityEngine;

namespace Assets.Scripts.Dungeon
{
    /// <summary>
    /// Starts each new level from its "New Dungeon" button, with the generator settings below.
    /// </summary>
    public class DungeonStarter : MonoBehaviour
    {
        /// <summary>
        /// Public so they can be changed between frames, as the tests do before clicking the
        /// button.
        /// </summary>
        public int Width = 60;
        public int Height = 60;
        public string LevelName = "Dungeon";
        public int MinRoomSize = 5;
        public int MaxRoomSize = 10;
        public int MaxRooms = 10;
        public int MaxRoomArea = 100;
        public int MaxRoomIters = 100;

        private void OnGUI()
        {
            if (GUILayout.Button("New Dungeon"))
            {
                var generator = DungeonGenerator.Instance;
                generator.DungeonGeneratorSetter(Width, Height, LevelName, MinRoomSize, MaxRoomSize, MaxRooms, MaxRoomArea, MaxRoomIters);
                generator.SetDefaultCells();
                generator.ResetGame();
            }
        }
    }
}
