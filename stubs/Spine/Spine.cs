// Replacement for the Spine runtime: only the skeleton parts and the timeline base that the first commit's timelines use.
namespace Spine
{
    public class ExposedList<T>
    {
        public T[] Items = new T[4];
        public int Count;

        public void Add(T item)
        {
            if (Count == Items.Length)
            {
                System.Array.Resize(ref Items, Count * 2);
            }
            Items[Count++] = item;
        }
    }

    public class Event
    {
    }

    /// <summary>The setup pose of a bone.</summary>
    public class BoneData
    {
        public float x, y, scaleX = 1, scaleY = 1, shearX, shearY;
    }

    /// <summary>The current pose of a bone, starting at its setup pose.</summary>
    public class Bone
    {
        public readonly BoneData data;
        public float x, y, scaleX, scaleY, shearX, shearY;

        public Bone(BoneData data)
        {
            this.data = data;
            x = data.x;
            y = data.y;
            scaleX = data.scaleX;
            scaleY = data.scaleY;
            shearX = data.shearX;
            shearY = data.shearY;
        }
    }

    public class Skeleton
    {
        public readonly ExposedList<Bone> bones = new ExposedList<Bone>();
    }

    public static class Animation
    {
        /// <summary>The index of the first key whose time is past target; keys are step floats apart, times first.</summary>
        public static int binarySearch(float[] values, float target, int step)
        {
            int low = 0, high = values.Length / step - 1;
            while (low < high)
            {
                var middle = (low + high) / 2;
                if (values[middle * step] > target)
                {
                    high = middle;
                }
                else
                {
                    low = middle + 1;
                }
            }
            return low * step;
        }
    }

    public abstract class CurveTimeline
    {
        /// <summary>Linear: no curve is ever set here.</summary>
        public float GetCurvePercent(int frameIndex, float percent)
        {
            return percent;
        }

        public abstract void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha);
    }

    /// <summary>Keys as triplets of time, x and y; the offset is added to the bone's setup position, blended by alpha.</summary>
    public class TranslateTimeline : CurveTimeline
    {
        public float[] frames;
        public int boneIndex;

        public TranslateTimeline(int frameCount)
        {
            frames = new float[frameCount * 3];
        }

        public override void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha)
        {
            if (time < frames[0])
            {
                return;
            }

            float x, y;
            if (time >= frames[frames.Length - 3])
            {
                x = frames[frames.Length - 2];
                y = frames[frames.Length - 1];
            }
            else
            {
                var frame = Animation.binarySearch(frames, time, 3);
                var percent = GetCurvePercent(frame / 3 - 1, (time - frames[frame - 3]) / (frames[frame] - frames[frame - 3]));
                x = frames[frame - 2] + (frames[frame + 1] - frames[frame - 2]) * percent;
                y = frames[frame - 1] + (frames[frame + 2] - frames[frame - 1]) * percent;
            }
            var bone = skeleton.bones.Items[boneIndex];
            bone.x += (bone.data.x + x - bone.x) * alpha;
            bone.y += (bone.data.y + y - bone.y) * alpha;
        }
    }
}
