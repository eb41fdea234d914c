// Stand-in for the Unity engine's Camera: a transform to aim from, with no rendering.
namespace UnityEngine;

public sealed class Camera : Behaviour
{
    public static Camera main { get; private set; }

    private void Awake()
    {
        main = this;
    }
}
