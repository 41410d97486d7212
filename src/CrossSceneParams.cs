using UnityEngine;

/// <summary>
/// Plain class, not a MonoBehaviour, so Start is never called by Unity; only the static field
/// carries state between scenes.
/// </summary>
public class CrossSceneParams {
    public static bool showedTitle;

    void Start()
    {
        
    }
}
