/*
 * Stores one undo step for the board. The six-argument constructor records a move between two
 * cells, either a plain swap or a combine; the combine may have taken its tile from a plate. The
 * two-argument constructor records a rotation of one cell. Undo checks the flags in order:
 * combine, then rotate, then swap.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Shared
{
    public class SaveState
    {
        int undo_row, undo_col, present_row, present_col;
        string present_value;
        string undo_value;

        bool undo_rotatevalue;
        bool present_roate_value;

        bool isRotate;
        bool isCombine;

        bool fromPlate;

        float undo_rotate_value;

        bool undo_star_value, present_star_value;
        public SaveState(int _undo_row, int _undo_col, int _present_row, int _present_col, bool is_combine = false, bool _fromPlate = false)
        {
            fromPlate = _fromPlate;
            isCombine = is_combine;
            undo_row = _undo_row;
            undo_col = _undo_col;
            present_row = _present_row;
            present_col = _present_col;
            // The values are read from the grids when the record is created, so it is built once
            // the move has put the tile in its new cell: Undo moves each value back to the other.
            present_value = GamePlay.virtualMatrix[_present_row, _present_col];
            undo_value = GamePlay.virtualMatrix[_undo_row, _undo_col];

            present_roate_value = GamePlay.Instance._rotationMatrix[_present_row, _present_col];
            undo_rotatevalue = GamePlay.Instance._rotationMatrix[_undo_row, _undo_col];

            // Marks the record as a move, so Undo takes the combine or swap branch, never the
            // rotation branch.
            isRotate = false;

            present_star_value = GamePlay.Instance._starMatrix[_present_row, _present_col];
            undo_star_value = GamePlay.Instance._starMatrix[_undo_row, _undo_col];
        }

        /// <summary>
        /// A rotation record keeps only the cell value and its rotation angle; the undo cell fields
        /// stay at 0 and are not read by the rotation branch.
        /// </summary>
        public SaveState(int _row, int _col)
        {
            present_row = _row;
            present_col = _col;
            present_value = GamePlay.virtualMatrix[_row, _col];
            undo_rotate_value = GamePlay.Instance._rotationValueMatrix[_row, _col];
            isRotate = true;
            isCombine = false;
        }

        public void Undo()
        {
            if (isCombine)
            {
                if (fromPlate)
                {
                    // The tile came off a plate: clear the cell it went to, then push it back onto
                    // the plate at its source cell. If no plate is at that cell, only the clearing
                    // happens.
                    GamePlay.virtualMatrix[present_row, present_col] = "None";
                    for (int i = 0; i < GamePlay.Instance._listOfPlates.Count; i++)
                        if (undo_row == GamePlay.Instance._listOfPlates[i].row && undo_col == GamePlay.Instance._listOfPlates[i].col)
                        {
                            GamePlay.virtualMatrix[undo_row, undo_col] = "None";
                            GamePlay.Instance._listOfPlates[i].CreateOverLapTile(present_value);
                        }
                }
                else
                {
                    // The tile went onto a plate: put it back in its source cell and pop the
                    // plate's top. That pop needs the plate to be non-empty.
                    GamePlay.virtualMatrix[undo_row, undo_col] = present_value;
                    for (int i = 0; i < GamePlay.Instance._listOfPlates.Count; i++)
                        if (present_row == GamePlay.Instance._listOfPlates[i].row && present_col == GamePlay.Instance._listOfPlates[i].col)
                        {
                            GamePlay.virtualMatrix[present_row, present_col] = "None";
                            GamePlay.Instance._listOfPlates[i].RemoveTopElement();
                        }
                }

            }
            else if (isRotate)
            {
                GamePlay.virtualMatrix[present_row, present_col] = present_value;
                GamePlay.Instance._rotationValueMatrix[present_row, present_col] = undo_rotate_value;
            }
            else
            {
                // Swaps the saved values back. If "A" moved from (1,2) into a "None" cell at
                // (1,3), this writes "A" to (1,2) and "None" to (1,3).
                GamePlay.virtualMatrix[undo_row, undo_col] = present_value;
                GamePlay.virtualMatrix[present_row, present_col] = undo_value;

                // The rotation and star flags are swapped back the same way, so they stay with
                // their tiles.
                GamePlay.Instance._rotationMatrix[undo_row, undo_col] = present_roate_value;
                GamePlay.Instance._rotationMatrix[present_row, present_col] = undo_rotatevalue;

                GamePlay.Instance._starMatrix[undo_row, undo_col] = present_star_value;
                GamePlay.Instance._starMatrix[present_row, present_col] = undo_star_value;
            }
        }
    }
}
