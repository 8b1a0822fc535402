/*
 * Animates a bone's scale from keyframes stored as triples of time, x and y. Keyed values multiply
 * the setup-pose scale, and the result is blended into the current scale by alpha: with setup 2,
 * key 1.5 and alpha 0.5, a current scale of 2 moves toward 3 and becomes 2.5.
 */
namespace Spine
{
    public class ScaleTimeline : TranslateTimeline
    {
        public ScaleTimeline(int frameCount)
            : base(frameCount)
        {
        }

        public override void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha)
        {
            float[] frames = this.frames;
            if (time < frames[0])
                return;
            Bone bone = skeleton.bones.Items[this.boneIndex];
            if (time >= frames[frames.Length - 3])
            {
                bone.scaleX += (bone.data.scaleX * frames[frames.Length - 2] - bone.scaleX) * alpha;
                bone.scaleY += (bone.data.scaleY * frames[frames.Length - 1] - bone.scaleY) * alpha;
            }
            else
            {
                // frame indexes the next key's time, and frame - 3 the previous key's time. For
                // keys at 1 and 2 and time 1.25, percent is 1 - (-0.75 / -1) = 0.25, and frame / 3
                // - 1 picks the previous key's curve.
                int frame = Animation.binarySearch(frames, time, 3);
                float prevX = frames[frame - 2];
                float prevY = frames[frame - 1];
                float frameTime = frames[frame];
                float percent = 1f - (time - frameTime) / (frames[frame - 3] - frameTime);
                float curvePercent = this.GetCurvePercent(frame / 3 - 1, percent);
                bone.scaleX += (bone.data.scaleX * (prevX + (frames[frame + 1] - prevX) * curvePercent) - bone.scaleX) * alpha;
                bone.scaleY += (bone.data.scaleY * (prevY + (frames[frame + 2] - prevY) * curvePercent) - bone.scaleY) * alpha;
            }
        }
    }
}
