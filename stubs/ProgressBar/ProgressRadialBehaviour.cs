// Stand-in for the Progress Bar UI asset's radial bar: it only keeps the value it is given.
using UnityEngine;

namespace ProgressBar
{
    public class ProgressRadialBehaviour : MonoBehaviour
    {
        public float Value { get; set; }
    }
}
