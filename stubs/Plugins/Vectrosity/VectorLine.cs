// Stands in for Vectrosity (the 4.x VectorLine API): a line keeps its points; nothing is drawn.
using UnityEngine;

namespace Vectrosity
{
    public enum LineType
    {
        Continuous
    }

    public enum Joins
    {
        Weld
    }

    public class VectorLine
    {
        private readonly Vector3[] m_points;

        public VectorLine(string name, Vector3[] points, Material material, float width, LineType lineType, Joins joins)
        {
            m_points = points;
        }

        public bool continuousTexture { get; set; }

        /// <summary>
        /// Nothing to draw in the stand-in.
        /// </summary>
        public void Draw3D()
        {
        }

        public static void Destroy(ref VectorLine line)
        {
            line = null;
        }
    }
}
