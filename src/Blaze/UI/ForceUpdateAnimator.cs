/*
 * Makes the required Animator evaluate with zero delta once in Start and again on every later
 * enable.
 */
namespace Blaze.UI
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Animator))]
    public class ForceUpdateAnimator : MonoBehaviour
    {

        private bool isInit = false;

        void OnEnable()
        {
            // On first activation OnEnable runs before Start, so this flag leaves that first
            // update to Start.
            if (!isInit)
                return;

            GetComponent<Animator>().Update(0.0f);
        }

        void Start()
        {
            if (!isInit)
            {
                GetComponent<Animator>().Update(0.0f);
                isInit = true;
            }
        }
    }
}
