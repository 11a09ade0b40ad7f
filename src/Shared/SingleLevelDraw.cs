/*
 * Draws a small preview of one level inside an 80-pixel square button. The constructor has
 * ReadLevel find the level's line in the current mode's level text file, parse its tile grid into
 * virtualMatrix, and flag rotation or star cells. It then sizes each tile from the row count.
 * Update stores the button's top-left position and Draw paints a background image and the tiles
 * from there; until Update is called, that position stays at zero.
 */
namespace Shared
{
    #region Using Statements
    using System;
    using System.IO;
    using Microsoft.Xna.Framework.Graphics;

    using Microsoft.Xna.Framework;
    #endregion

    class SingleLevelDraw : StaticThing
    {
        private int cols;
        private int rows;
        /// <summary>
        /// Side length of the square preview in pixels, shared by all instances and used for both
        /// layout and scaling.
        /// </summary>
        private static int Button_Height = 80;
        private int levelNumber;
        private Vector2 position;
        private int imageWidth;
        private int imageHeight;
        private float _blockScale;
        /// <summary>
        /// Starts as 8x8, but the constructor replaces it with the array ReadLevel returns, which
        /// is sized to the level's own rows and columns.
        /// </summary>
        private string[,] virtualMatrix = new string[8, 8];
        private bool[,] _rotationMatrix = new bool[8, 8];
        private bool[,] _starMatrix = new bool[8, 8];
       
        public SingleLevelDraw(int _level)
        {
            levelNumber = _level;
            
            this.virtualMatrix = ReadLevel();

            // Uses integer division. With 80 pixels and 5 rows a tile is 16 pixels square, and the
            // scale 16 / 150 ≈ 0.107 maps a 150-pixel-wide source tile down to 16 pixels. Columns
            // reuse the same size.
            imageWidth = Button_Height / rows;
            imageHeight = imageWidth;
            _blockScale = imageWidth / 150f;
        }

        public void Update(Vector2 _position)
        {
            this.position = _position;
        }

        public void Draw(SpriteBatch spriteBatch)
        {

            // Background asset 3 is centered in the button and scaled to 1.15 times the 80-pixel
            // side, so it is 92 pixels tall and reaches slightly past the square.
            spriteBatch.Draw(GamePlay.Instance._assets[3], Vector2(position.X + Button_Height / 2,
                                                       position.Y + Button_Height / 2),
                                                       null,
                                                       Color.White,
                                                       0f,
                                                       Vector2(GamePlay.Instance._assets[3].Width / 2, GamePlay.Instance._assets[3].Height / 2),
                                                       (Button_Height * 1.0f / GamePlay.Instance._assets[3].Height) * 1.15f,
                                                       SpriteEffects.None, 0.0f);

            // Walks columns left to right and, within each column, rows bottom to top. Cells
            // holding the text "None" are empty and skipped.
            for (int j = 0; j < cols; j++)
            {
                for (int i = rows - 1; i >= 0; i--)
                {


                    if (virtualMatrix[i, j] != "None")
                    {
                        DrawTile(i, j, spriteBatch);
                    }
                }

    
            }
        }


        /// <summary>
        /// Centers tile (i, j) in its cell, with i as row and j as column: with 16-pixel tiles,
        /// cell (1, 2) is centered at position plus (40, 24). The source rectangle, angle and
        /// origin come from the sprite frame named by the cell's text.
        /// </summary>
        private void DrawTile(int i, int j, SpriteBatch spriteBatch)
        {

            string tileName = virtualMatrix[i, j];

            spriteBatch.Draw(GamePlay.Instance._texblocks, 
                                           Vector2(position.X + j * imageWidth + (imageWidth / 2),
                                                   position.Y + i * imageHeight + (imageHeight / 2)),
                                                   new Rectangle(GamePlay.Instance._sprites[tileName]._source.X, 
                                                                 GamePlay.Instance._sprites[tileName]._source.Y,
                                                                 GamePlay.Instance._sprites[tileName]._source.Width,
                                                                 GamePlay.Instance._sprites[tileName]._source.Height),
                                                   Color.White,
                                                   GamePlay.Instance._sprites[tileName].angle,
                                                   GamePlay.Instance._sprites[tileName].center,
                                                   _blockScale, SpriteEffects.None, 0.0f);

            // Cells flagged in Rotation mode get asset 4 drawn over the tile at three quarters of
            // the tile scale.
            if (_rotationMatrix[i, j] == true)
            {
                spriteBatch.Draw(GamePlay.Instance._assets[4],
                                               Vector2(position.X + j * imageWidth + (imageWidth / 2),
                                                       position.Y + i * imageHeight + (imageHeight / 2)),
                                                       null,
                                                       Color.White,
                                                       0f,
                                                       Vector2(GamePlay.Instance._assets[4].Width / 2, GamePlay.Instance._assets[4].Height / 2),
                                                       _blockScale * 0.75f, SpriteEffects.None, 0.0f);
            }

            
        }


        /// <summary>
        /// Returns the grid as a rows-by-cols string array and, as side effects, sets rows, cols
        /// and the flag arrays. The flags are first cleared over GamePlay.rows by GamePlay.cols
        /// cells.
        /// </summary>
        private string[,] ReadLevel()
        {

            string modes = GamePlay.Instance.modeString;

            #region initialization

            for (int i = 0; i < GamePlay.rows; i++)
            {

                for (int j = 0; j < GamePlay.cols; j++)
                {
                    this._rotationMatrix[i, j] = false;
                    this._starMatrix[i, j] = false;
                }

            }

            string line = string.Empty;
            #endregion

            // The file is named after the current mode and sits inside the screen manager's
            // xml_folder.
            using (Stream stream = TitleContainer.OpenStream(SplashScreen.Instance.screenManager.xml_folder + modes + ".txt"))
            using (StreamReader reader = new StreamReader(stream))
            {
                int counter = 0;
                while ((line = reader.ReadLine()) != null)
                {
                    counter++;

                    // Both line numbers and level numbers start at 1. For level 3, the wanted line
                    // number is valid_levels[2].
                    if (counter == GamePlay.Instance.valid_levels[levelNumber - 1])
                    {

                        #region level Reading

                        // Fields are separated by '~'. Field 1 holds the grid, with rows split by
                        // '#' and cells by ','. For "x~A,B#C,D~0,1" the grid is 2 rows by 2
                        // columns.
                        string[] levelDataArray = line.Split('~');

                        string[] _gridRows = levelDataArray[1].Split('#');

                        rows = _gridRows.GetLength(0);

                        string[] _firstRowCells = _gridRows[0].Split(',');
                        // The column count comes from the first row only. Extra cells in later
                        // rows are dropped, and a shorter row throws IndexOutOfRangeException.
                        cols = _firstRowCells.GetLength(0);

                        string[,] _arrayLevel = new string[rows, cols];

                        #region Reading Common part

                        for (int i = 0; i < rows; i++)
                        {
                            string[] _arrayColumnLevel = _gridRows[i].Split(',');

                            for (int j = 0; j < cols; j++)
                            {
                                _arrayLevel[i, j] = _arrayColumnLevel[j];
                            }
                        }

                        #endregion

                        #region Star

                        // In Star and Rotation modes, field 2 lists marked cells as "row,column"
                        // pairs separated by '#'; "0,1#2,3" flags cells (0, 1) and (2, 3).
                        if (modes == "Star")
                        {
                            string[] _starArray = levelDataArray[2].Split('#');
                            foreach (string _starPosition in _starArray)
                            {

                                string[] _starArrayPosition = _starPosition.Split(',');

                                _starMatrix[Convert.ToInt32(_starArrayPosition[0]), Convert.ToInt32(_starArrayPosition[1])] = true;

                            }
                        }
                        #endregion

                        #region Rotation
                        else if (modes == "Rotation")
                        {
                            string[] _rotationArray = levelDataArray[2].Split('#');
                            foreach (string _rotationPosition in _rotationArray)
                            {

                                string[] _rotationArrayPosition = _rotationPosition.Split(',');

                                _rotationMatrix[Convert.ToInt32(_rotationArrayPosition[0]), Convert.ToInt32(_rotationArrayPosition[1])] = true;

                            }
                        }
                        #endregion

                        // Returns at the first matching line, so later lines are never read.
                        return _arrayLevel;
                        #endregion
                    }
                }
            }

            // Reached only when no line number matches; rows and cols then keep their previous
            // values.
            return new string[1, 1];
        }
    }
}
