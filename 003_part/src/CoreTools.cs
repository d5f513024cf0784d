using UnityEngine;

/// <summary>
/// Global General purpose functions
/// </summary>
public class CoreTools : MonoBehaviour
{
    #region "***Main Functions***"
    
    /// <summary>
    /// Both Unity callbacks are empty; the component does nothing at runtime.
    /// </summary>
    void Start()
    {   }

	void Update () {
	
	}
    #endregion 
}
