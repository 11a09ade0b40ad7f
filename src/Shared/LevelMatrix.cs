/*
 * Loads a level grid of cell-type strings into shared GamePlay state: Level passes the caller's
 * matrix to copyArray, which stores its dimensions, resets lowerRow, copies each cell into
 * GamePlay.virtualMatrix and records the start and end coordinates. GamePlay.Instance must exist
 * first.
 */
using System;
using System.Linq;

namespace Shared
{
    public class LevelMatrix
    {
        private static string[,] _level = {
            { "StartCR", "MovableH", "MovableLD", "MovableNone" }, 
            { "MovableNone", "MovableNone", "None", "MovableV" },
            { "MovableNone", "MovableNone", "MovableH", "None" },
            { "MovableNone", "MovableNone", "MovableUR", "EndCR" }
        };

        public static void Level(int levelNo , string[,] _matrix)
        {                
                copyArray(_matrix);
        }

        private static void UpdateRotationMatrix(int levelNo)
        {
            if(levelNo == 1)
            {
                // Pairs are separated by '#' and each is "row,column", so level 1 sets
                // _rotationMatrix true at (1,3) and (2,2).
                string[] rows = "1,3#2,2".Split('#');
                foreach(string row in rows)
                {
                    string[] elements = row.Split(',');
                    GamePlay.Instance._rotationMatrix[Convert.ToInt32(elements[0]), Convert.ToInt32(elements[1])] = true;
                }
            }
        }


        private static void copyArray(string[,] realArray)
        {
            int r = realArray.GetLength(0);
            int c = realArray.GetLength(1);

            GamePlay.rows = r;
            GamePlay.cols = c;

            GamePlay.Instance.lowerRow = 0;

            for (int i = 0; i < GamePlay.rows; i++)
            {
                for(int j = 0; j < GamePlay.cols; j++)
                {
                    // GamePlay.virtualMatrix must be at least r by c, or this indexing throws.
                    GamePlay.virtualMatrix[i, j] = realArray[i, j];

                    // Matching is by substring in row-major order, so a later Start or End cell
                    // overwrites an earlier one, and a cell containing both counts only as the
                    // start.
                    if (realArray[i, j].Contains("Start"))
                    {
                        GamePlay.Instance._startRow = i;
                        GamePlay.Instance._startCol = j;
                    }
                    else if (realArray[i, j].Contains("End"))
                    {
                        GamePlay.Instance._endRow = i;
                        GamePlay.Instance._endCol = j;
                    }

                }
            }
        }
    }
}
