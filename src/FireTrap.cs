using UnityEngine;

public class FireTrap : MonoBehaviour
{
    [SerializeField]
    public CanvasUI canvasUI;
    [SerializeField]
    public float damage;
    // The box: x from xl to xr, z from zt to zb.
    [SerializeField]
    public float xl;
    [SerializeField]
    public float xr;
    [SerializeField]
    public float zt;
    [SerializeField]
    public float zb;

    // Update is called once per frame
    void Update()
    {
        // While the fire is on, every unit of both sides inside the box burns each frame.
        canvasUI.FireDamage(damage, xl, xr, zt, zb);
    }
}
