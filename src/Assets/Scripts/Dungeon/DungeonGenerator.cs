/*
 * Builds a grid dungeon by growing rooms outward from a centred start room, records every room's
 * tiles in TileMap, and spawns tile objects for them in the scene. Generate picks an accepted room
 * at random and sizes a new room. GetRoomPosition places the new room against one of that room's
 * walls. RoomPlacementChecker keeps it only if its whole rectangle is inside the map and blank,
 * and a Hallway then joins the two through two-cell door pairs. Drawing and door removal run as
 * coroutines on a later frame and share _tileObjects. DungeonGeneratorSetter must run before
 * Generate, and Start must fill TilePrefabDict before anything is drawn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Dungeon.RoomTypes;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = System.Random;

namespace Assets.Scripts.Dungeon
{
    public class DungeonGenerator : MonoBehaviour {

        #region Components

        public delegate void GenericHandler();
        /// <summary>
        /// Raised by ResetGame before a new map is generated, so subscribers can remove the
        /// previous level's objects; with no subscribers nothing is raised.
        /// </summary>
        public static event GenericHandler NewMapCleanup;

        public Transform SimpleTilesPrefabs;
        public Transform TestTilesPrefabs;
        public Transform SpecialTilePrefabs;
        /// <summary>
        /// Filled by Start from the direct children of the three prefab groups, keyed by child
        /// name. The Get...Prefab methods look prefabs up here, so a name missing from the groups
        /// throws KeyNotFoundException, and two children sharing a name across groups make Add
        /// throw.
        /// </summary>
        public Dictionary<string, Transform> TilePrefabDict = new Dictionary<string, Transform>();

        private static DungeonGenerator _instance;
        /// <summary>
        /// Returns the cached instance, else the first DungeonGenerator found in the scene, else a
        /// new one on a fresh "_Main" object. That new one has no prefab groups assigned and has
        /// not run DungeonGeneratorSetter.
        /// </summary>
        public static DungeonGenerator Instance
        {
            get
            {
                if (_instance != null)
                    return _instance;

                _instance = (DungeonGenerator)FindObjectOfType(typeof(DungeonGenerator));
                if (_instance != null)
                    return _instance;

                var newGameObj = new GameObject("_Main");
                _instance = newGameObj.AddComponent<DungeonGenerator>();

                return _instance;
            }
        }

        public Vector2Int Size { get; set; }

        public Vector2Int Pos { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Indexed [x, y] with x in 0..Size.x-1 and y in 0..Size.y-1; it stays null until
        /// DungeonGeneratorSetter or LoadCellsToArrayFromFileOnDisk creates it.
        /// </summary>
        public Room.Tiles[,] TileMap { get; private set; }

        /// <summary>
        /// Counts candidate rooms turned down by RoomPlacementChecker; neither
        /// DungeonGeneratorSetter nor ResetGame sets it back to zero.
        /// </summary>
        public int RejectedRooms
        {
            get { return _rejectedRooms; }
        }

        /// <summary>
        /// Set by ResetGame to the milliseconds spent inside Generate.
        /// </summary>
        public long BackEndGenerationTime = 0;
        public long UnityInstantiationTime = 0;

        #endregion

        #region Private Components     

        //Modulus applies to determine sizes of rooms
        public bool UseMod = false;
        /// <summary>
        /// Example: with UseMod on and Mod 5, rooms numbered 5, 10, 15 and so on draw both sides
        /// from bounds 20 larger than usual.
        /// </summary>
        public int Mod = 5;

        //Spaces between rooms
        public int SpacesBetweenRooms;
        /// <summary>
        /// When true, GetRoomPosition overwrites SpacesBetweenRooms before each placement with a
        /// value from 0 to _minRoomSize - 2, because Random.Next excludes its upper bound; a
        /// _minRoomSize below 1 makes that call throw.
        /// </summary>
        public bool RandomSpacesBetweenRooms;

        /// <summary>
        /// Spawned tiles keyed "X:{x}_Y:0_Z:{y}" from their world position; DrawRoom adds entries
        /// and DemolishTiles reads and removes them, so a second tile at the same cell makes Add
        /// throw.
        /// </summary>
        private Dictionary<string, GameObject> _tileObjects;

        /// <summary>
        /// Holds accepted rooms only, never hallways; Generate chooses the anchor for each new room
        /// from this list.
        /// </summary>
        private List<Room> _completedRooms;
        private Random _random;

        //Room vairables
        private int _roomCap, _minRoomSize, _maxRoomSize, _maxNumRooms, _maxRoomIters, _rejectedRooms, _currentLevel;
        private bool _addStairsUp, _addStairsDown;

        #endregion

        private void Start()
        {
            LoadChachedPrefabs();
        }
        private void LoadChachedPrefabs()
        {
            // Enumerating a Transform yields its direct children, so only first-level children of
            // each group become prefab entries.
            foreach (Transform tile in SimpleTilesPrefabs)
            {
                TilePrefabDict.Add(tile.name, tile);
            }
            foreach (Transform tile in TestTilesPrefabs)
            {
                TilePrefabDict.Add(tile.name, tile);
            }
            foreach (Transform tile in SpecialTilePrefabs)
            {
                TilePrefabDict.Add(tile.name, tile);
                Debug.Log(tile.name);
            }
        }

        /// <summary>
        /// Prepares a fresh, empty map and run state; call it before ResetGame or Generate, since
        /// those use TileMap, _random and _tileObjects.
        /// </summary>
        public void DungeonGeneratorSetter(int width, int height, string name, int minRoomSize, int maxRoomSize, int maxRooms, int maxRoomArea, int maxRoomIters)
        {
            Size = new Vector2Int(width, height);
            TileMap = new Room.Tiles[width, height];
            Name = name;

            // Created without a seed, so layouts are not repeatable from run to run.
            _random = new Random();

            _tileObjects = new Dictionary<string, GameObject>();

            _minRoomSize = minRoomSize;
            _maxRoomSize = maxRoomSize;
            // _maxNumRooms caps accepted rooms, while _maxRoomIters caps attempts, so Generate's
            // loop ends even when every candidate is rejected.
            _maxNumRooms = maxRooms;
            _maxRoomIters = maxRoomIters;

            _addStairsUp = false;
            _addStairsDown = false;
        }
        internal void ResetGame()
        {
            //Kill all other levels
            if(NewMapCleanup != null )
                NewMapCleanup();

            _currentLevel = 0;

            var stopWatch = new System.Diagnostics.Stopwatch();

            Debug.Log("\n\n* Generating dungeon...");
            stopWatch.Start();
            Generate();
            stopWatch.Stop();

            // Only Generate's synchronous work is timed; the DrawRoom and DemolishTiles coroutines
            // run on later frames and are not included.
            BackEndGenerationTime = stopWatch.ElapsedMilliseconds;

            Debug.Log(string.Format("Time elapsed: {0}", BackEndGenerationTime));
        }
        public void SetDefaultCells()
        {
            for (var i = 0; i < Size.x; i++)
            {
                for (var j = 0; j < Size.y; j++)
                {
                    TileMap[i, j] = Room.Tiles.Blank;
                }
            }
        }
        /// <summary>
        /// Writes one x column per Console.Write call as the concatenated enum names of its tiles,
        /// with no separator between columns.
        /// </summary>
        public void PrintCurrentCellMap()
        {
            string column = null;

            for (int i = 0; i < Size.x; i++)
            {
                for (int j = 0; j < Size.y; j++)
                {
                    column += TileMap[i, j];
                }

                Console.Write(column);
                column = null;
            }
        }
        /// <summary>
        /// Saves one line per x column with y running across it, one symbol per tile, and '!' for
        /// any tile value not listed; LoadCellsToArrayFromFileOnDisk reads the same layout back.
        /// </summary>
        public void WriteCellsToFileOnDisk()
        {
            string column = null;

            // A relative path, so the file lands in the process's current working directory.
            string path = string.Format(@".\{0}_Current_Map_Save.txt", Name);

            // Deleted first because each column is appended below, which would otherwise add to an
            // earlier save.
            if (File.Exists(path))
                File.Delete(path);

            for (var i = 0; i < Size.x; i++)
            {
                for (var j = 0; j < Size.y; j++)
                {
                    switch (TileMap[i, j])
                    {
                        case Room.Tiles.Blank:
                            column += "x";
                            break;
                        case Room.Tiles.Wall:
                            column += "#";
                            break;
                        case Room.Tiles.Floor:
                            column += ".";
                            break;
                        case Room.Tiles.Corner:
                            column += "C";
                            break;
                        case Room.Tiles.NWall:
                            column += "N";
                            break;
                        case Room.Tiles.EWall:
                            column += "E";
                            break;
                        case Room.Tiles.SWall:
                            column += "S";
                            break;
                        case Room.Tiles.WWall:
                            column += "W";
                            break;

                        case Room.Tiles.TestBlock:
                            column += "T";
                            break;

                        default:
                            column += "!";
                            break;
                    }
                }

                File.AppendAllText(path, column + "\n");
                column = null;
            }

            // Opens the saved file in Notepad, which assumes Windows.
            System.Diagnostics.Process.Start("notepad.exe", path);
        }
        /// <summary>
        /// Reads back the file WriteCellsToFileOnDisk wrote for this Name into TileMap and Size.
        /// </summary>
        public void LoadCellsToArrayFromFileOnDisk()
        {
            string path = string.Format(@".\{0}_Current_Map_Save.txt", Name);

            // Each file line is one x column, with y running across the line. The symbols stand
            // in the order of Room.Tiles, so a symbol's index is its tile.
            string[] columns = File.ReadAllLines(path);

            // Dimensions come from the line count and the first line's length; an empty file fails
            // at columns[0], and a later line shorter than the first throws
            // IndexOutOfRangeException in the loop.
            Size = new Vector2Int(columns.Length, columns[0].Length);
            TileMap = new Room.Tiles[Size.x, Size.y];

            for (var i = 0; i < Size.x; i++)
            {
                for (var j = 0; j < Size.y; j++)
                {
                    TileMap[i, j] = (Room.Tiles)"x#.CNESWT".IndexOf(columns[i][j]);
                }
            }
        }
        /// <summary>
        /// Builds the room layout in TileMap synchronously and schedules the scene objects for
        /// later frames. The loop stops after _maxNumRooms accepted rooms or _maxRoomIters
        /// attempts, whichever comes first.
        /// </summary>
        public void Generate()
        {
            _completedRooms = new List<Room>();

            //Generate start room
            var startRoom = new EmptyRoom(_random.Next(_minRoomSize, _maxRoomSize), _random.Next(_minRoomSize, _maxRoomSize)) {Name = string.Format("Room_{0}", 0)};

            // Centres the start room with integer division; for a 100x80 map and a 12x9 room,
            // Position is (50-6, 40-4) = (44, 36).
            startRoom.Position = new Vector2Int(Size.x / 2 - startRoom.Size.x / 2, Size.y / 2 - startRoom.Size.y / 2);
            startRoom.RoomType = Room.RoomTypes.Empty;

            // Added before the loop so the first RoomPicker has a room to choose.
            _completedRooms.Add(startRoom);

            InsertRoomIntoMap(startRoom);

            startRoom.RoomNumber = 1;

            // DrawRoom yields before doing anything, so the room's objects appear on a later
            // frame, after Generate has returned.
            StartCoroutine(DrawRoom(startRoom));

            for (int n = 0; _completedRooms.Count < _maxNumRooms && n < _maxRoomIters; n++)
            {
                // Any accepted room can be the anchor, not only the latest, so the layout branches
                // instead of forming a chain.
                Room RoomPicker = _completedRooms[_random.Next(0, _completedRooms.Count)];
                Room NextRoom = null;

                // The number the new room gets if accepted; with 3 rooms done it is 4, and a
                // rejected candidate leaves the count unchanged, so the next attempt reuses the
                // same number.
                int current = _completedRooms.Count + 1;


                // Random.Next excludes its upper bound, so sides run from min to max - 1, or from
                // min + 20 to max + 19 for the enlarged rooms.
                if (UseMod && current%Mod == 0)
                    NextRoom = new EmptyRoom(_random.Next(_minRoomSize + 20, _maxRoomSize + 20), _random.Next(_minRoomSize + 20, _maxRoomSize + 20));
                else
                    NextRoom = new EmptyRoom(_random.Next(_minRoomSize, _maxRoomSize), _random.Next(_minRoomSize, _maxRoomSize));


                NextRoom.Name = string.Format("Room_{0}", current);
                NextRoom.RoomNumber = current;
                NextRoom.RoomType = Room.RoomTypes.Empty;

                GetRoomPosition(RoomPicker, NextRoom);

                // TileMap is written only after the check passes, so a rejected candidate leaves
                // no trace in the map.
                if (RoomPlacementChecker(NextRoom))
                {
                    //Completed room tracking
                    _completedRooms.Add(NextRoom);
                    InsertRoomIntoMap(NextRoom);
                    StartCoroutine(DrawRoom(NextRoom));
                    // DemolishTiles finds the door tiles in _tileObjects, so it relies on DrawRoom
                    // for this room and for its anchor having registered those tiles by the time
                    // it resumes.
                    StartCoroutine(DemolishTiles(NextRoom));

                    // The hallway runs between the new room's door pair and the matching pair on
                    // the anchor; a numbering of current - 1 names room 4's hallway "Room3" under
                    // Hallways.
                    var hall = new Hallway(NextRoom.DoorPosition1, NextRoom.DoorPosition2,
                        NextRoom.DoorPositionForLinkedRoom1, NextRoom.DoorPositionForLinkedRoom2)
                    {RoomType = Room.RoomTypes.Hallway, RoomNumber = current - 1};

                    // The hallway is written into TileMap without a placement check.
                    InsertRoomIntoMap(hall);
                    StartCoroutine(DrawRoom(hall));
                }
                else
                    _rejectedRooms++;
            }
        }
        /// <summary>
        /// Sets room.Position beside roomPicker on a random side, leaving SpacesBetweenRooms cells
        /// between them. It also sets two adjacent door cells on each room, lined up so the hallway
        /// runs straight.
        /// </summary>
        private void GetRoomPosition(Room roomPicker, Room room)
        {
            if (RandomSpacesBetweenRooms)
                SpacesBetweenRooms = _random.Next(0, _minRoomSize - 1);

            // Cases 0 to 3 put the new room above roomPicker in y, to its right in x, below it in
            // y, and to its left in x.
            switch (_random.Next(0, 4))
            {
                case 0:
                    var northerlyWall1 = roomPicker.RandNorthernWall;
                    var southerlyWall = room.RandSoutherWall;

                    // Shifts the room so its wall offset sits over the picker's. Example: picker
                    // at (40,30) size (10,8), picker offset x 4, room offset x 2, spacing 3 gives
                    // Position (42,41). The doors are then (44,41) and (45,41), and the linked
                    // doors (44,37) and (45,37), on the picker's top row.
                    int x1 = roomPicker.Position.x + (northerlyWall1.x - southerlyWall.x);
                    int y1 = roomPicker.Position.y + (roomPicker.Size.y + SpacesBetweenRooms);

                    room.Position = new Vector2Int(x1, y1);
                    room.DoorPosition1 = new Vector2Int(x1 + southerlyWall.x, y1);
                    room.DoorPosition2 = new Vector2Int(room.DoorPosition1.x + 1, room.DoorPosition1.y);
                    room.DoorPositionForLinkedRoom1 = new Vector2Int(roomPicker.Position.x + northerlyWall1.x, roomPicker.Position.y + roomPicker.Size.y - 1);
                    room.DoorPositionForLinkedRoom2 = new Vector2Int(room.DoorPositionForLinkedRoom1.x + 1, room.DoorPositionForLinkedRoom1.y);
                    break;
                case 1:
                    var easterlyWall1 = roomPicker.RandEasternWall;
                    var westerlyWall = room.RandWesternWall;

                    // The room starts SpacesBetweenRooms columns past the picker's last column,
                    // and y is aligned so both westerly and easterly door cells share the same
                    // rows.
                    int x2 = roomPicker.Position.x + (roomPicker.Size.x + SpacesBetweenRooms);
                    int y2 = roomPicker.Position.y + (easterlyWall1.y - westerlyWall.y);

                    room.Position = new Vector2Int(x2, y2);
                    room.DoorPosition1 = new Vector2Int(x2, y2 + westerlyWall.y);
                    room.DoorPosition2 = new Vector2Int(room.DoorPosition1.x, room.DoorPosition1.y + 1);
                    room.DoorPositionForLinkedRoom1 = new Vector2Int(roomPicker.Position.x + roomPicker.Size.x - 1, roomPicker.Position.y + easterlyWall1.y);
                    room.DoorPositionForLinkedRoom2 = new Vector2Int(room.DoorPositionForLinkedRoom1.x, room.DoorPositionForLinkedRoom1.y + 1);
                    break;
                case 2:
                    var southerlyWall1 = roomPicker.RandSoutherWall;
                    var northerlyWall = room.RandNorthernWall;

                    int x3 = roomPicker.Position.x + (southerlyWall1.x - northerlyWall.x);
                    // Subtracts the new room's own height so its top row ends SpacesBetweenRooms
                    // rows below the picker's bottom row.
                    int y3 = roomPicker.Position.y - (room.Size.y + SpacesBetweenRooms);


                    room.Position = new Vector2Int(x3, y3);
                    room.DoorPosition1 = new Vector2Int(x3 + northerlyWall.x, y3 + room.Size.y - 1);
                    room.DoorPosition2 = new Vector2Int(room.DoorPosition1.x + 1, room.DoorPosition1.y);
                    room.DoorPositionForLinkedRoom1 = new Vector2Int(roomPicker.Position.x + southerlyWall1.x, roomPicker.Position.y);
                    room.DoorPositionForLinkedRoom2 = new Vector2Int(room.DoorPositionForLinkedRoom1.x + 1, room.DoorPositionForLinkedRoom1.y);
                    break;
                case 3:
                    var westerlyWall1 = roomPicker.RandWesternWall;
                    var easterlyWall = room.RandEasternWall;

                    // Subtracts the new room's own width so its last column ends
                    // SpacesBetweenRooms columns left of the picker's first column.
                    int x4 = roomPicker.Position.x - (room.Size.x + SpacesBetweenRooms);
                    int y4 = roomPicker.Position.y + (westerlyWall1.y - easterlyWall.y);

                    room.Position = new Vector2Int(x4, y4);
                    room.DoorPosition1 = new Vector2Int(x4 + room.Size.x - 1, y4 + easterlyWall.y);
                    room.DoorPosition2 = new Vector2Int(room.DoorPosition1.x, room.DoorPosition1.y + 1);
                    room.DoorPositionForLinkedRoom1 = new Vector2Int(roomPicker.Position.x, roomPicker.Position.y + westerlyWall1.y);
                    room.DoorPositionForLinkedRoom2 = new Vector2Int(room.DoorPositionForLinkedRoom1.x, room.DoorPositionForLinkedRoom1.y + 1);
                    break;
                default:
                    throw new Exception("Invalid choice inside of Nautical wall face switch");
            }
        }

        private bool RoomPlacementChecker(Room room)
        {
            // maxX and maxY are exclusive; on a map 100 wide, a room at x 95 with width 5 gives
            // maxX 100, passes, and covers columns 95 to 99.
            int minX = room.Position.x, minY = room.Position.y, maxX = room.Position.x + room.Size.x, maxY = room.Position.y + room.Size.y;

            if (maxX <= Size.x && minX >= 0 && maxY <= Size.y && minY >= 0)
            {
                try
                {
                    for (var i = 0; i < room.Size.x; i++)
                    {
                        for (var j = 0; j < room.Size.y; j++)
                        {
                            // Any non-Blank cell rejects the room, so it may not overlap the walls
                            // or floor of any room or hallway already in the map.
                            if (TileMap[room.Position.x + i, room.Position.y + j] != Room.Tiles.Blank)
                            {
                                return false;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    string.Format("Out of bounds exception catch for CellMap[Min:{0},{1} | Max:{2},{3}] Array OOB", minX, minY, maxX, maxY);
                    return false;
                }

                return true;
            }

            KGFDebug.LogWarning(string.Format("Out of bounds of level | Min:{0},{1} | Max:{2},{3}] Array OOB", minX, minY, maxX, maxY));
            return false;
        }
        /// <summary>
        /// Copies the room's tiles into TileMap at its Position with no bounds or overlap check, so
        /// callers must place the room inside the map first.
        /// </summary>
        private void InsertRoomIntoMap(Room room)
        {
            for (var i = 0; i < room.Size.x; i++)
                for (var j = 0; j < room.Size.y; j++)
                    TileMap[room.Position.x + i, room.Position.y + j] = room._tiles[i, j];
        }
        private IEnumerator DemolishTiles(Room room)
        {
            // Waits a frame so the DrawRoom coroutines started alongside it have a chance to
            // register the door tiles.
            yield return null;

            // Keys use the same format and a height of 0, as DrawRoom does, with grid y as the
            // world z coordinate; a key that is not present throws KeyNotFoundException.
            var doorTile1 = _tileObjects[string.Format("X:{0}_Y:{1}_Z:{2}", room.DoorPosition1.x, 0, room.DoorPosition1.y)];
            var doorTile2 = _tileObjects[string.Format("X:{0}_Y:{1}_Z:{2}", room.DoorPosition2.x, 0, room.DoorPosition2.y)];

            var linkedDoorTile1 = _tileObjects[string.Format("X:{0}_Y:{1}_Z:{2}", room.DoorPositionForLinkedRoom1.x, 0, room.DoorPositionForLinkedRoom1.y)];
            var linkedDoorTile2 = _tileObjects[string.Format("X:{0}_Y:{1}_Z:{2}", room.DoorPositionForLinkedRoom2.x, 0, room.DoorPositionForLinkedRoom2.y)];

            var doorTiles = new GameObject[] {doorTile1, doorTile2, linkedDoorTile1, linkedDoorTile2};

            foreach (var doorTile in doorTiles)
            {
                doorTile.AddComponent("DestroyOnLoad");

                // Removing the entries means another room cannot find and use these door tiles
                // again.
                _tileObjects.Remove(doorTile.name);
            }
        }
        private IEnumerator DrawRoom(Room currentRoom)
        {
            yield return null;

            // Each room gets a holder object named after its RoomNumber, parented under the scene
            // objects "Hallways" or "Rooms", which must already exist.
            var roomHolder = new GameObject();

            if (currentRoom.RoomType == Room.RoomTypes.Hallway)
                roomHolder.transform.parent = GameObject.Find("Hallways").transform;
            else
                roomHolder.transform.parent = GameObject.Find("Rooms").transform;

            roomHolder.name = string.Format("Room{0}", currentRoom.RoomNumber);

            roomHolder.AddComponent("CleanMeUp");

            // Grid x becomes world x and grid y becomes world z, at height 0, one unit per cell;
            // Blank cells spawn nothing.
            for (var i = 0; i < currentRoom.Size.x; i++)
            {
                for (var j = 0; j < currentRoom.Size.y; j++)
                {
                    switch (currentRoom._tiles[i, j])
                    {
                        case Room.Tiles.Blank:
                            break;
                        case Room.Tiles.Corner:
                            Transform corner = GetCornerPrefab();
                            Transform placeCorner = (Instantiate(corner, new Vector3(currentRoom.Position.x + i, 0, currentRoom.Position.y + j), corner.transform.rotation) as Transform);
                            placeCorner.parent = roomHolder.transform;
                            // With whole-number positions the floats format without decimals,
                            // giving keys like "X:44_Y:0_Z:41" that match the ones DemolishTiles
                            // builds.
                            placeCorner.name = string.Format("X:{0}_Y:{1}_Z:{2}", placeCorner.position.x, placeCorner.position.y, placeCorner.position.z);

                            _tileObjects.Add(placeCorner.name, placeCorner.gameObject);
                            break;

                        case Room.Tiles.Wall:
                            Transform wall = GetCornerPrefab();
                            Transform placeWall = (Instantiate(wall, new Vector3(currentRoom.Position.x + i, 0, currentRoom.Position.y + j), wall.transform.rotation) as Transform);
                            placeWall.parent = roomHolder.transform;
                            placeWall.name = string.Format("X:{0}_Y:{1}_Z:{2}", placeWall.position.x, placeWall.position.y, placeWall.position.z);

                            _tileObjects.Add(placeWall.name, placeWall.gameObject);
                            break;

                        case Room.Tiles.Floor:
                            Transform floor = GetFloorPrefab();
                            Transform placeFloor = (Instantiate(floor, new Vector3(currentRoom.Position.x + i, 0, currentRoom.Position.y + j), floor.transform.rotation) as Transform);
                            placeFloor.parent = roomHolder.transform;
                            placeFloor.name = string.Format("X:{0}_Y:{1}_Z:{2}", placeFloor.position.x, placeFloor.position.y,
                                placeFloor.position.z);

                            // A duplicate key means another tile already sits in this cell; its
                            // name is logged before the exception is rethrown.
                            try
                            {
                                _tileObjects.Add(placeFloor.name, placeFloor.gameObject);
                            }
                            catch (Exception)
                            {
                                Debug.LogError(placeFloor.name);
                                throw;
                            }

                            break;

                        case Room.Tiles.NWall:
                            Transform NWall = GetWallPrefab();
                            // Each wall side uses the same prefab and differs only by its fixed
                            // rotation.
                            Transform placeNWall = (Instantiate(NWall, new Vector3(currentRoom.Position.x + i, 0, currentRoom.Position.y + j), Quaternion.Euler(90, 180, 0)) as Transform);
                            placeNWall.parent = roomHolder.transform;
                            placeNWall.name = string.Format("X:{0}_Y:{1}_Z:{2}", placeNWall.position.x, placeNWall.position.y, placeNWall.position.z);

                            _tileObjects.Add(placeNWall.name, placeNWall.gameObject);
                            break;

                        case Room.Tiles.EWall:
                            Transform EWall = GetWallPrefab();
                            Transform placeEWall = (Instantiate(EWall, new Vector3(currentRoom.Position.x + i, 0, currentRoom.Position.y + j), Quaternion.Euler(90, 270, 0)) as Transform);
                            placeEWall.parent = roomHolder.transform;
                            placeEWall.name = string.Format("X:{0}_Y:{1}_Z:{2}", placeEWall.position.x, placeEWall.position.y, placeEWall.position.z);

                            _tileObjects.Add(placeEWall.name, placeEWall.gameObject);
                            break;

                        case Room.Tiles.SWall:
                            Transform SWall = GetWallPrefab();
                            Transform placeSWall = (Instantiate(SWall, new Vector3(currentRoom.Position.x + i, 0, currentRoom.Position.y + j), Quaternion.Euler(90, 0, 0)) as Transform);
                            placeSWall.parent = roomHolder.transform;
                            placeSWall.name = string.Format("X:{0}_Y:{1}_Z:{2}", placeSWall.position.x, placeSWall.position.y, placeSWall.position.z);

                            _tileObjects.Add(placeSWall.name, placeSWall.gameObject);
                            break;

                        case Room.Tiles.WWall:
                            Transform WWall = GetWallPrefab();
                            Transform placeWWall = (Instantiate(WWall, new Vector3(currentRoom.Position.x + i, 0, currentRoom.Position.y + j), Quaternion.Euler(90, 90, 0)) as Transform);
                            placeWWall.parent = roomHolder.transform;
                            placeWWall.name = string.Format("X:{0}_Y:{1}_Z:{2}", placeWWall.position.x, placeWWall.position.y, placeWWall.position.z);

                            _tileObjects.Add(placeWWall.name, placeWWall.gameObject);
                            break;
                        case Room.Tiles.TestBlock:
                            Transform testBlock = GetTestBlock();
                            Transform placeTestBlock = (Instantiate(testBlock, new Vector3(currentRoom.Position.x + i, 0, currentRoom.Position.y + j), testBlock.transform.rotation) as Transform);
                            placeTestBlock.parent = roomHolder.transform;
                            placeTestBlock.name = string.Format("X:{0}_Y:{1}_Z:{2}", placeTestBlock.position.x, placeTestBlock.position.y, placeTestBlock.position.z);

                            _tileObjects.Add(placeTestBlock.name, placeTestBlock.gameObject);
                            break;

                        default:
                            throw new NotImplementedException(string.Format("Tile type: {0}, does not exist yet", currentRoom._tiles[i, j]));
                    }
                }
            }
        }

        /// <summary>
        /// Random.Next(0, 16) yields 0 to 15, so one of the sixteen Tiles-Simple names is picked;
        /// each must be a key in TilePrefabDict.
        /// </summary>
        private string GetRandomTileName()
        {
            switch (_random.Next(0, 16))
            {
                case 0:
                    return "Tiles-Simple-3VerticalBoxes";
                case 1:
                    return "Tiles-Simple-4 Bolts";
                case 2:
                    return "Tiles-Simple-4Block";
                case 3:
                    return "Tiles-Simple-Box-and-Rivets";
                case 4:
                    return "Tiles-Simple-Box-Stack";
                case 5:
                    return "Tiles-Simple-ChamfBoxes";
                case 6:
                    return "Tiles-Simple-Diag-Inset";
                case 7:
                    return "Tiles-Simple-Diag";
                case 8:
                    return "Tiles-Simple-Greeble";
                case 9:
                    return "Tiles-Simple-GreebOval";
                case 10:
                    return "Tiles-Simple-Linear";
                case 11:
                    return "Tiles-Simple-Octogon";
                case 12:
                    return "Tiles-Simple-Pointed-Diamond";
                case 13:
                    return "Tiles-Simple-Rivet-Tris";
                case 14:
                    return "Tiles-Simple-TwoBolts";
                case 15:
                    return "Tiles-Simple-X";
                case 16:
                    return "1m-Plane";
                default:
                    throw new Exception("OUT OF RANGE");
            }
        }
        /// <summary>
        /// Sets a random tile mesh on each child face of the one shared wall prefab and returns
        /// that prefab, so each wall instantiated next carries the set chosen just before it.
        /// </summary>
        private Transform GetWallPrefab()
        {
            var parent = TilePrefabDict["WallTilePrefab"];

            foreach (Transform face in parent)
            {
                var newMesh = TilePrefabDict[GetRandomTileName()].GetComponent<MeshFilter>().mesh;
                face.GetComponent<MeshFilter>().mesh = newMesh;
            }

            return parent;
        }
        private Transform GetCornerPrefab()
        {
            // Corner and Wall tiles both use this prefab, found by its exact child name.
            return TilePrefabDict["Corner 01"];
        }
        private Transform GetFloorPrefab()
        {            
            return TilePrefabDict[GetRandomTileName()];
        }
        private Transform GetTestBlock()
        {
            return TilePrefabDict["testBlock"];
        }
    }
}
