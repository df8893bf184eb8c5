using UnityEngine;

namespace Assets.Scripts.Dungeon
{
    /// <summary>
    /// DrawRoom adds this to each room and hallway it draws, so the level tears itself down when
    /// ResetGame raises NewMapCleanup.
    /// </summary>
    public class CleanMeUp : MonoBehaviour
    {
        private void Start()
        {
            DungeonGenerator.NewMapCleanup += CleanUp;
        }

        private void OnDestroy()
        {
            DungeonGenerator.NewMapCleanup -= CleanUp;
        }

        private void CleanUp()
        {
            Destroy(gameObject);
        }
    }
}
