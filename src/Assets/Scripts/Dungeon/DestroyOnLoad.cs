using UnityEngine;

namespace Assets.Scripts.Dungeon
{
    /// <summary>
    /// DemolishTiles adds this to the wall tiles at a door, which go as soon as it starts.
    /// </summary>
    public class DestroyOnLoad : MonoBehaviour
    {
        private void Start()
        {
            Destroy(gameObject);
        }
    }
}
