/*
 * Animates a bone's shear from keyframes stored as triples of time, x and y. Unlike scale, keyed
 * values are added to the setup-pose shear before blending by alpha: with setup 10, key 5 and
 * alpha 1, the shear becomes 15.
 */
namespace Spine
{
    public class ShearTimeline : TranslateTimeline
    {
        public ShearTimeline(int frameCount)
            : base(frameCount)
        {
        }

        public override void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha)
        {
            float[] frames = this.frames;
            if (time < frames[0])
                return;
            Bone bone = skeleton.bones.Items[this.boneIndex];
            // At or past the last key's time, its values are used directly with no interpolation.
            if (time >= frames[frames.Length - 3])
            {
                bone.shearX += (bone.data.shearX + frames[frames.Length - 2] - bone.shearX) * alpha;
                bone.shearY += (bone.data.shearY + frames[frames.Length - 1] - bone.shearY) * alpha;
            }
            else
            {
                // As in scale, frame points at the next key's time. Between keys at 0 and 2 at
                // time 1, percent is 0.5 before the curve reshapes it.
                int frame = Animation.binarySearch(frames, time, 3);
                float prevX = frames[frame - 2];
                float prevY = frames[frame - 1];
                float frameTime = frames[frame];
                float percent = 1f - (time - frameTime) / (frames[frame - 3] - frameTime);
                float curvePercent = this.GetCurvePercent(frame / 3 - 1, percent);
                bone.shearX += (bone.data.shearX + (prevX + (frames[frame + 1] - prevX) * curvePercent) - bone.shearX) * alpha;
                bone.shearY += (bone.data.shearY + (prevY + (frames[frame + 2] - prevY) * curvePercent) - bone.shearY) * alpha;
            }
        }
    }
}
