// Stand-in for the Simple Health Bar UI asset: it only keeps the bar's fill, current / max.
using UnityEngine;

public class SimpleHealthBar : MonoBehaviour
{
    public float fill = 1;

    public void UpdateBar(float currentValue, float maxValue)
    {
        fill = currentValue / maxValue;
    }
}
