using System.Collections.Generic;

namespace Blaze.Framework
{
    /// <summary>
    /// Exact float equality without boxing, for dictionaries keyed by float; NaN equals itself, as a key must.
    /// </summary>
    public class FloatComparer : IEqualityComparer<float>
    {
        public bool Equals(float x, float y)
        {
            return x.Equals(y);
        }

        public int GetHashCode(float obj)
        {
            return obj.GetHashCode();
        }
    }
}
