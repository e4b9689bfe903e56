// Stands in for Vectrosity (the 4.x VectorLine API): a line keeps its name, points, material and
// style; nothing is drawn.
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
        private readonly string m_name;
        private readonly Vector3[] m_points;
        private readonly Material m_material;
        private readonly float m_width;
        private readonly LineType m_lineType;
        private readonly Joins m_joins;
        private bool m_continuousTexture;

        public VectorLine(string name, Vector3[] points, Material material, float width, LineType lineType, Joins joins)
        {
            m_name = name;
            m_points = points;
            m_material = material;
            m_width = width;
            m_lineType = lineType;
            m_joins = joins;
        }

        public bool continuousTexture {
            set { m_continuousTexture = value; }
        }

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
