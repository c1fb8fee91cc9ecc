using UnityEngine.AI;
using UnityEngine;

public class WaterTrap : MonoBehaviour
{
    [SerializeField]
    public CanvasUI canvasUI;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Below height 3 the water rises and deals 0.1 damage per frame. An overshoot snaps it to
        // 3, and after that it deals 30 per frame.
        if(transform.position.y < 3)
        {
            transform.Translate(transform.up * Time.deltaTime * 0.3f);

            canvasUI.DamageAllWarrior(transform.position, 0.1f);
        }
        else if(transform.position.y != 3)
        {
            transform.position = new Vector3(transform.position.x, 3, transform.position.z);
        }
        else
        {
            canvasUI.DamageAllWarrior(transform.position, 30f);
        }
    }
}
