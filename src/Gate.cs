using UnityEngine;

/// <summary>
/// Marker component for the castle gate: only archers are placed on it, and enemies march on it.
/// </summary>
public class Gate : MonoBehaviour {

    void Start () {
		
	}
	
	void Update () {
        
    }
}
