// Stand-in for the game engine's Rect (UnityEngine): an axis-aligned rectangle (x, y, width, height).
using System.Globalization;

namespace UnityEngine
{
    public struct Rect
    {
        float _x, _y, _width, _height;

        public Rect(float x, float y, float width, float height) { _x = x; _y = y; _width = width; _height = height; }

        public float x { get { return _x; } set { _x = value; } }
        public float y { get { return _y; } set { _y = value; } }
        public float width { get { return _width; } set { _width = value; } }
        public float height { get { return _height; } set { _height = value; } }

        public float xMin { get { return _x; } set { float xMax = _x + _width; _x = value; _width = xMax - value; } }
        public float yMin { get { return _y; } set { float yMax = _y + _height; _y = value; _height = yMax - value; } }
        public float xMax { get { return _x + _width; } set { _width = value - _x; } }
        public float yMax { get { return _y + _height; } set { _height = value - _y; } }

        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public static bool operator ==(Rect a, Rect b)
        {
            return a._x == b._x && a._y == b._y && a._width == b._width && a._height == b._height;
        }

        public static bool operator !=(Rect a, Rect b) { return !(a == b); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", _x, _y, _width, _height);
        }
    }
}
