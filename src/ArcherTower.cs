/*
 * Unity component whose Start and Update callbacks do nothing.
 */
using UnityEngine;

public class ArcherTower : MonoBehaviour 
{
	void Start () 
	{
		
	}

	void Update () 
	{
		
	}
}
