/*
 * Component holding a serialized array of shader references.
 */
using UnityEngine;

namespace Blaze.Framework.Utilities
{
    public class ShaderList : MonoBehaviour
    {
        public Shader[] List;
    }
}
