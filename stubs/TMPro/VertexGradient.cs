// Stand-in for TextMesh Pro's VertexGradient (TMPro): the four corner colours of a text gradient.
using UnityEngine;

namespace TMPro
{
    public struct VertexGradient
    {
        public Color topLeft;
        public Color topRight;
        public Color bottomLeft;
        public Color bottomRight;
    }
}
