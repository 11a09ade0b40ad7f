namespace Shared
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// One hinted move of a tutorial level: slide the tile at (_swapBlockRow, _swapBlockCol) into
    /// the empty cell (_row, _col), or, for a rotation hint, tap the cell (_row, _col). A hand moves
    /// from the tile to where it goes.
    /// </summary>
    class Help : StaticThing
    {
        public int _row, _col, _swapBlockRow, _swapBlockCol;
        public bool isRotate;
        private TweenTexture2D hand;

        public Help(int row, int col, int swapBlockRow, int swapBlockCol, bool _isRotate)
        {
            _row = row;
            _col = col;
            _swapBlockRow = swapBlockRow;
            _swapBlockCol = swapBlockCol;
            isRotate = _isRotate;
            hand = new TweenTexture2D(GamePlay.Instance._assets[12], new Vector2(0f, 0f), new Vector2(1f, 1f), 0f, Color.White, "hand");
        }

        private static Vector2 CellCentre(int row, int col)
        {
            return new Vector2(GamePlay.leftGap + col * GamePlay.imageWidth + GamePlay.imageWidth / 2, GamePlay.upperGap + row * GamePlay.imageHeight + GamePlay.imageHeight / 2);
        }

        /// <summary>Starts the hand over the tile to move (or the cell to turn) as this hint becomes current.</summary>
        public void Update()
        {
            ScreenManager manager = GamePlay.Instance.screenManager;
            manager.tweenManager.killTarget(hand);
            Vector2 from = isRotate ? CellCentre(_row, _col) : CellCentre(_swapBlockRow, _swapBlockCol);
            hand.setPosition(from.X, from.Y);
            hand.setScale(1f, 1f);
            hand.setTransparency(1f);
            manager.UpdateHand(hand, CellCentre(_row, _col), isRotate);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            Texture2D blank = GamePlay.Instance.screenManager.blank;
            int w = GamePlay.imageWidth, h = GamePlay.imageHeight;
            spriteBatch.Draw(blank, new Rectangle(GamePlay.leftGap + _col * w, GamePlay.upperGap + _row * h, w, h), Color.Yellow * 0.3f);
            if (!isRotate)
                spriteBatch.Draw(blank, new Rectangle(GamePlay.leftGap + _swapBlockCol * w, GamePlay.upperGap + _swapBlockRow * h, w, h), Color.Yellow * 0.3f);
            hand.Draw(spriteBatch);
        }
    }
}
