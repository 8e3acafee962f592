/*
 * Stand-in for Unity's Color.
 */
namespace UnityEngine
{
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        /// <summary>
        /// Unlike Unity's Color, there is no four-argument constructor here, so alpha can only be
        /// changed by setting a.
        /// </summary>
        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1f;
        }
    }
}
