// Stand-in for the game's Utils.
using UnityEngine;

public static class Utils
{
    public static Camera GetMainCamera()
    {
        return Camera.main;
    }
}
