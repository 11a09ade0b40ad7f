/*
 * Tracks one board cell that holds a stack of tile names. The constructor marks the cell as "None"
 * in GamePlay's virtual matrix. GetTopElement pops the last-added tile and writes it into that
 * cell. Draw renders the plate scaled to the cell, every stacked tile on top, and a count of the
 * tiles.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Shared
{
    class Plate : StaticThing
    {
        /// <summary>
        /// The last item in the list is the top of the stack.
        /// </summary>
        List<string> over_lapped_tiles = new List<string>();
        public int row, col;

        public Plate(int _row, int _col, List<string> _tiles = null)
        {
            this.row = _row;
            this.col = _col;

            // Names are copied one by one, so later changes to the caller's list do not affect
            // this plate.
            if (_tiles != null)
            {
                for (int i = 0; i < _tiles.Count; i++)
                {
                    over_lapped_tiles.Add(_tiles[i]);
                }
            }

            GamePlay.virtualMatrix[_row, _col] = "None";
        }

        public void CreateOverLapTile(string tileName)
        {
            over_lapped_tiles.Add(tileName);
        }

        public int overLapped_count()
        {
            return over_lapped_tiles.Count;
        }

        public string GetTopElement()
        {
            // Needs at least one tile; on an empty stack the index -1 makes the List indexer throw
            // ArgumentOutOfRangeException.
            string topElement = over_lapped_tiles[over_lapped_tiles.Count - 1];
            GamePlay.virtualMatrix[row, col] = topElement;
            over_lapped_tiles.RemoveAt(over_lapped_tiles.Count - 1);

            return topElement;
        }

        public void RemoveTopElement()
        {
            // Discards the top without writing it into the virtual matrix, unlike GetTopElement;
            // it has the same non-empty precondition.
            over_lapped_tiles.RemoveAt(over_lapped_tiles.Count - 1);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(GamePlay.Instance._texblocks,
                            new Rectangle(GamePlay.leftGap + (this.col * GamePlay.imageWidth), GamePlay.upperGap + (this.row * GamePlay.imageHeight), GamePlay.imageWidth, GamePlay.imageHeight),
                            new Rectangle(GamePlay.Instance._sprites["Plate"]._source.X,GamePlay.Instance._sprites["Plate"]._source.Y,GamePlay.Instance._sprites["Plate"]._source.Width,GamePlay.Instance._sprites["Plate"]._source.Height),
                            Color.White);

            for (int i = 0; i < over_lapped_tiles.Count;i++)
            {
                string tileName = over_lapped_tiles[i];
                // Every tile is drawn at the cell's center in stack order, so the last one covers
                // the others. They use a scale 0.2 smaller than normal board tiles.
                spriteBatch.Draw(GamePlay.Instance._texblocks,
                                new Vector2(GamePlay.leftGap + (this.col * GamePlay.imageWidth)+GamePlay.imageWidth/2, GamePlay.upperGap + (this.row * GamePlay.imageHeight) + GamePlay.imageHeight/2),
                                new Rectangle(GamePlay.Instance._sprites[tileName]._source.X,GamePlay.Instance._sprites[tileName]._source.Y,GamePlay.Instance._sprites[tileName]._source.Width,GamePlay.Instance._sprites[tileName]._source.Height),
                                Color.White, GamePlay.Instance._sprites[tileName].angle, GamePlay.Instance._sprites[tileName].center, GamePlay.Instance._blockScale - 0.2f, SpriteEffects.None, 0f);
            }
            // The count sits 20 pixels left of the cell's right edge and 30 pixels above its
            // bottom; with an imageWidth of 80 and col 2, x is leftGap + 160 + 60.
            if(over_lapped_tiles.Count>0)
                spriteBatch.DrawString(Shared.GameScreen.gameFont, over_lapped_tiles.Count+"", new Vector2(GamePlay.leftGap + (this.col * GamePlay.imageWidth)+GamePlay.imageWidth-20, GamePlay.upperGap + (this.row * GamePlay.imageHeight) + GamePlay.imageHeight-30),
                Color.White, 0, new Vector2(0, 0), 0.3f, SpriteEffects.None, 0f);
        }
    }
}
