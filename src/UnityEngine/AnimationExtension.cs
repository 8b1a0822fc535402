/*
 * Exposes the Animation name indexer as an extension method, so callers fetch a clip's
 * AnimationState through a plain call.
 */
using UnityEngine;

namespace UnityEngine
{
    public static class AnimationExtension
    {
        /// <summary>
        /// 根据名字获取动画状态
        /// </summary>
        /// <param name="animationName">动画名</param>
        public static AnimationState GetAnimationStateByName(this Animation animation, string animationName)
        {
            return animation[animationName];
        }
    }
}
