// Stand-in for the Unity engine's value types and maths (Vector3, Vector2Int, Quaternion, Mathf):
// only the members the game's scripts call.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Vector2Int
    {
        public int x, y;

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    // Keeps the Euler angles it was made from; nothing here turns anything.
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion {eulerAngles = new Vector3(x, y, z)};
        }
    }

    public static class Mathf
    {
        // Equal within a millionth of the larger value, or within a hundred-thousandth near zero.
        public static bool Approximately(float a, float b)
        {
            return Math.Abs(a - b) <= Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), 1e-5f);
        }
    }
}
