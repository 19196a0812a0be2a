/*
 * Waits for unused assets to unload, pauses 0.2 seconds, then loads the scene named by the static
 * loading.levelname, which defaults to logo.
 */
using System;

[Serializable]
public class loading : UnityEngine.MonoBehaviour
{
    [NonSerialized]
    public static string levelname;
    static loading()
    {
        loading.levelname = "logo";
    }

    public virtual System.Collections.IEnumerator Start()
    {
        yield return UnityEngine.Resources.UnloadUnusedAssets();
        yield return new UnityEngine.WaitForSeconds(0.2f);
        UnityEngine.Application.LoadLevel(loading.levelname);
    }

    public virtual void Main()
    {
    }
}
