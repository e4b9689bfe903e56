// Part of the stand-in for the Unity engine (UnityEngine.Bounds): only the size is read.
namespace UnityEngine
{
    public struct Bounds
    {
        Vector3 m_Size;

        public Bounds(Vector3 center, Vector3 size) { m_Size = size; }

        public Vector3 size { get { return m_Size; } }
    }
}
