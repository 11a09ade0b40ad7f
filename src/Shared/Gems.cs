namespace Shared
{
    using Microsoft.Xna.Framework;

    /// <summary>
    /// One tile of a slide: the cell it leaves (the clicked gem) or the cell it goes to (the
    /// replaced gem), with the top-left corner of that cell on screen and the tile's name.
    /// </summary>
    class Gems : StaticThing
    {
        public Vector2 _position;
        public int _row, _col;
        public string _name;
        /// <summary>How opaque the tile is drawn while it slides, in percent.</summary>
        public int _opacity;
        public bool _isStar, _isRotate, _isPlate;
        /// <summary>The rotation marker's angle on the tile, in degrees.</summary>
        public int _rotation;
        public bool _isFixed;

        public Gems(Vector2 position, int row, int col, string name, int opacity, bool isStar, bool isRotate, bool isPlate, int rotation, bool isFixed)
        {
            _position = position;
            _row = row;
            _col = col;
            _name = name;
            _opacity = opacity;
            _isStar = isStar;
            _isRotate = isRotate;
            _isPlate = isPlate;
            _rotation = rotation;
            _isFixed = isFixed;
        }
    }
}
