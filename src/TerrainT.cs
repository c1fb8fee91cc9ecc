using UnityEngine.AI;
using UnityEngine;

/// <summary>
/// Holds no state; Start and Update do nothing each frame.
/// </summary>
public class TerrainT : MonoBehaviour
{

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
