// Stand-in for the game's ZInput: a button is down when the key that Jotunn's InputManager
// registered under its name went down.
using Jotunn.Managers;
using UnityEngine;

public static class ZInput
{
    public static bool GetButtonDown(string name)
    {
        return InputManager.Instance.TryGetKey(name, out KeyCode key) && Input.GetKeyDown(key);
    }
}
