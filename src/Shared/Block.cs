/*
 * Adds a row and column, set at construction, to a StaticThing.
 */
using Microsoft.Xna.Framework;
using static Microsoft.Xna.Framework.Vector2;

namespace Shared
{
    class Block: StaticThing
    {

        public int row;
        public int col;
        public Block(int _row, int _col)
        {
            row = _row;
            col = _col;
        }
    }
}
