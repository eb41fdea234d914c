// Stand-in for the Unity engine's MonoBehaviour; EngineLoop runs its coroutines.
using System.Collections;

namespace UnityEngine;

public class MonoBehaviour : Behaviour
{
    public void StartCoroutine(IEnumerator routine)
    {
        EngineLoop.StepCoroutine(this, routine);
    }
}
