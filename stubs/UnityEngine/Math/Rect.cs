// Stand-in for UnityEngine.Rect: an axis-aligned rectangle; NormalizedToPoint/PointToNormalized are instance methods as the game calls them.
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Rect, there is no position, size, center, Contains or Overlaps; only the
    /// fields and edges are here.
    /// </summary>
    public struct Rect
    {
        float m_XMin, m_YMin, m_Width, m_Height;

        public Rect(float x, float y, float width, float height)
        {
            m_XMin = x; m_YMin = y; m_Width = width; m_Height = height;
        }

        public float x { get => m_XMin; set => m_XMin = value; }
        public float y { get => m_YMin; set => m_YMin = value; }
        public float width { get => m_Width; set => m_Width = value; }
        public float height { get => m_Height; set => m_Height = value; }

        public float xMin { get => m_XMin; set { float oldXMax = xMax; m_XMin = value; m_Width = oldXMax - m_XMin; } }
        public float yMin { get => m_YMin; set { float oldYMax = yMax; m_YMin = value; m_Height = oldYMax - m_YMin; } }
        public float xMax { get => m_Width + m_XMin; set => m_Width = value - m_XMin; }
        public float yMax { get => m_Height + m_YMin; set => m_Height = value - m_YMin; }

        public Vector2 NormalizedToPoint(Vector2 normalizedRectCoordinates) => new Vector2(
            Mathf.Lerp(x, xMax, normalizedRectCoordinates.x), Mathf.Lerp(y, yMax, normalizedRectCoordinates.y));

        public Vector2 PointToNormalized(Vector2 point) => new Vector2(
            Mathf.InverseLerp(x, xMax, point.x), Mathf.InverseLerp(y, yMax, point.y));

        public override string ToString() => string.Format(CultureInfo.InvariantCulture,
            "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
    }
}
