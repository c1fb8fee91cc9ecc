/*
 * Contract for objects whose value can be raised by a float amount.
 */
using UnityEngine;

namespace ProgressBar.Utils
{
    public interface IIncrementable
    {
        void IncrementValue(float inc);
    }
}
