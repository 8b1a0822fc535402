using System.Collections;
using Blaze.Framework;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that is no behaviour, on one behaviour that lives for the whole app.
/// </summary>
[Singleton]
public class CoroutineManager : MonoBehaviour
{
    public static Coroutine StartNew(IEnumerator routine)
    {
        return Singleton.GetInstance<CoroutineManager>().StartCoroutine(routine);
    }

    public static void Stop(Coroutine coroutine)
    {
        Singleton.GetInstance<CoroutineManager>().StopCoroutine(coroutine);
    }
}
