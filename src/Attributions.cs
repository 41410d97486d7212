using UnityEngine;

/// <summary>
/// Empty component; both Unity callbacks do nothing, so attaching it has no effect at runtime.
/// </summary>
public class Attributions : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
}
