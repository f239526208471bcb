using UnityEngine;

namespace HeathenEngineering.UX.Samples
{
    /// <summary>
    /// Script for setting a Boolean parameter
    /// </summary>
    public class ToggleSetAnimatorBoolean : MonoBehaviour
    {
        public Animator animator;
        public string booleanName;

        /// <summary>
        /// Can be bound to a bool event; booleanName must name an Animator parameter.
        /// </summary>
        public void SetBoolean(bool value)
        {
            animator.SetBool(booleanName, value);
        }
    }
}
