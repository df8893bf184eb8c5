// Stand-in for the KGF debug-log asset: hands its warnings on to the engine's console.
using UnityEngine;

public static class KGFDebug
{
    public static void LogWarning(string message)
    {
        Debug.LogWarning(message);
    }
}
