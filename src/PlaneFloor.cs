/*
 * Holds a serialized noArcher flag; Start and Update do nothing.
 */
using UnityEngine;

public class PlaneFloor : MonoBehaviour {
    [SerializeField]
    public bool noArcher;

    void Start () {
		
	}
	
	void Update () {
        
    }
}
