using UnityEngine;

/// <summary>
/// Keeps a single music object alive across scene loads so playback is not restarted by each scene.
/// </summary>
public class MusicController : MonoBehaviour {
	public static MusicController Instance;

    // this is where we sort out our references  
    // happens BEFORE Start()  
    void Awake()
    {
		InstantiateController ();
    }

    /// <summary>
    /// The first instance becomes the singleton and survives loads; any later copy, such as the one
    /// in a reloaded scene, destroys its own GameObject.
    /// </summary>
    void InstantiateController()
    {
        // is the Instance is null  
        // (i.e this is the first time running through)  
        if (Instance == null)
        {
            // we set this to be the instance  
            Instance = this;

            // we set this GameObject to not be destroyed OnLoad  
            DontDestroyOnLoad(this);
        }

        // if the instance is not this...  
        // (i.e we've already set the instance and  
        // another one of this object has been created)...  
        else if (this != Instance)
        {
            // destroy this object  
            Destroy(this.gameObject);
        }
    }
}
