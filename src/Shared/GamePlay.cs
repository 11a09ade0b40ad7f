/*
 * Traces a path through the puzzle grid stored in virtualMatrix, moving one cell at a time and
 * recording every cell it accepts in _listOfBlocks. CheckForSingleBlock is given a cell and the
 * direction of travel. It reads the piece name in that cell, and if the piece is open on the side
 * being entered, it records the cell and passes the exit direction to CheckForSingle. Portal
 * pieces instead call CheckForSingleBlock again on their paired portal. A trace ends when an end
 * piece is entered from its open side, which sets isPathComplete, or when a cell does not accept
 * the incoming direction. _listOfBlocks, isPathComplete and the three portal flags are shared
 * across calls and are never reset here, so a true isPathComplete left over from a previous trace
 * makes every later call do nothing. UpdateTween only forwards tween requests to the screen
 * manager.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using TweenEngine;
using static Shared.ScreenManager;
using Android.Widget;
using Color = Microsoft.Xna.Framework.Color;
using Rectangle = Microsoft.Xna.Framework.Rectangle;

namespace Shared
{
    internal sealed partial class GamePlay : GameScreen
    {

        /// <summary>
        /// inComing is the direction of travel as one letter (R, L, U or D), not the side entered.
        /// For example, "R" means the path arrives moving right, so it enters through the cell's
        /// left edge. The method returns nothing: its effects are additions to _listOfBlocks,
        /// changes to isPathComplete and the portal flags, and further calls that continue the
        /// trace recursively.
        /// </summary>
        private void CheckForSingleBlock(int _row, int _col, string inComing)
        {
            // Coordinates off the grid return at once, which quietly ends that branch of the
            // trace. Portal jumps come back through this same check, because they re-enter this
            // method.
            if (_row >= 0 && _row < rows && _col >= 0 && _col < cols)
            {
                // The cell holds the piece name as a string, such as "FixedLD" or "MovableLD".
                // Every case below treats the Fixed and Movable forms of a piece the same way.
                string CurrentPosition = virtualMatrix[_row, _col];

                // A cell for which inBlocklist is true is skipped, which stops the trace from
                // looping back over its own cells. Names containing LDUR or LUDR are exempt,
                // because those pieces carry two separate corner channels, so the path may pass
                // through them a second time on the other channel.
                if ((!inBlocklist(_row, _col)) || CurrentPosition.Contains("LDUR") || CurrentPosition.Contains("LUDR"))
                {
                    // Once an end piece has set isPathComplete, any later call does nothing. This
                    // includes calls still waiting in the recursion above.
                    if (!isPathComplete)
                    {
                        // Any name not listed here, such as an empty or unrecognised cell, matches
                        // no case, so nothing is recorded and this branch of the trace stops.
                        switch (CurrentPosition)
                        {

                            // A horizontal straight lets travel moving right or left continue in
                            // the same direction. Travel moving up or down matches no branch, so
                            // the trace stops here.
                            case "FixedH":
                            case "MovableH":

                                if (inComing == "R")
                                {
                                    // The cell is added before the next step is taken, so
                                    // _listOfBlocks holds cells in the order the trace reached
                                    // them.
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("R", _row, _col);
                                }
                                else if (inComing == "L")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("L", _row, _col);
                                }
                                break;

                            // A cross continues travel in any of the four directions unchanged. It
                            // is not exempt from the inBlocklist test above, so if a cross is
                            // already in the list, crossing it a second time is refused.
                            case "MovableCross":
                            case "FixedCross":

                                if (inComing == "R")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("R", _row, _col);
                                }
                                else if (inComing == "L")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("L", _row, _col);
                                }
                                else if (inComing == "U")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("U", _row, _col);
                                }
                                else if (inComing == "D")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("D", _row, _col);
                                }

                                break;
                            // An LD corner is open on its left and bottom edges. Travel moving
                            // right enters from the left and turns to move down. Travel moving up
                            // enters from the bottom and turns to move left. Travel moving left or
                            // down stops the trace.
                            case "FixedLD":
                            case "MovableLD":
                                if (inComing == "R")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("D", _row, _col);
                                }
                                else if (inComing == "U")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("L", _row, _col);
                                }
                                break;

                            // A DR corner is open on its bottom and right edges. Travel moving
                            // left turns to move down, and travel moving up turns to move right.
                            case "FixedDR":
                            case "MovableDR":
                                if (inComing == "L")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("D", _row, _col);
                                }
                                else if (inComing == "U")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("R", _row, _col);
                                }
                                break;

                            // An LU corner is open on its left and top edges. Travel moving down
                            // turns to move left, and travel moving right turns to move up.
                            case "FixedLU":
                            case "MovableLU":
                                if (inComing == "D")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("L", _row, _col);
                                }
                                else if (inComing == "R")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("U", _row, _col);
                                }
                                break;

                            // A UR corner is open on its top and right edges. Travel moving down
                            // turns to move right, and travel moving left turns to move up.
                            case "FixedUR":
                            case "MovableUR":
                                if (inComing == "D")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("R", _row, _col);
                                }
                                else if (inComing == "L")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("U", _row, _col);
                                }
                                break;

                            // A vertical straight lets travel moving up or down continue
                            // unchanged. Horizontal travel stops the trace.
                            case "MovableV":
                            case "FixedV":
                                if (inComing == "D")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("D", _row, _col);
                                }
                                else if (inComing == "U")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("U", _row, _col);
                                }
                                break;

                            // This piece maps directions exactly as an LD corner and a UR corner
                            // placed together. D becomes R and L becomes U, as in UR, while R
                            // becomes D and U becomes L, as in LD. Because both channels can be
                            // used, the piece is exempt from the inBlocklist test at the top of
                            // the method.
                            case "MovableLDUR":
                            case "FixedLDUR":
                                if (inComing == "D")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("R", _row, _col);
                                }
                                else if (inComing == "L")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("U", _row, _col);
                                }
                                else if (inComing == "R")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("D", _row, _col);
                                }
                                else if (inComing == "U")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("L", _row, _col);
                                }
                                break;


                            // This piece maps directions exactly as an LU corner and a DR corner
                            // together: D becomes L and R becomes U, as in LU, while L becomes D
                            // and U becomes R, as in DR. It is exempt from the inBlocklist test
                            // for the same reason.
                            case "MovableLUDR":
                            case "FixedLUDR":
                                if (inComing == "D")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("L", _row, _col);
                                }
                                else if (inComing == "R")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("U", _row, _col);
                                }
                                else if (inComing == "L")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("D", _row, _col);
                                }
                                else if (inComing == "U")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    CheckForSingle("R", _row, _col);
                                }
                                break;


                            // An end piece accepts only one direction of travel. Here only
                            // downward travel is accepted: the cell is recorded and isPathComplete
                            // is set. No further call is made, so the recursion unwinds from this
                            // point. Any other direction leaves the cell unrecorded and the trace
                            // stops.
                            case "EndCD":
                                if (inComing == "D")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    isPathComplete = true;
                                }
                                break;

                            // This end piece completes the path only for travel moving left.
                            case "EndCL":
                                if (inComing == "L")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    isPathComplete = true;
                                }
                                break;


                            // This end piece completes the path only for travel moving up.
                            case "EndCU":
                                if (inComing == "U")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    isPathComplete = true;
                                }
                                break;

                            // This end piece completes the path only for travel moving right.
                            case "EndCR":
                                if (inComing == "R")
                                {
                                    _listOfBlocks.Add(new Block(_row, _col));
                                    isPathComplete = true;
                                }
                                break;



                            // Yellow portals come in a pair, PortalYellow1 and PortalYellow2,
                            // which are grid positions where X is the row and Y the column. The
                            // direction word at the end of the name is the side the portal faces.
                            case "PortalYellowUp":
                            case "PortalYellowLeft":
                            case "PortalYellowRight":
                            case "PortalYellowDown":
                                {


                                    // Only the first entry into this colour pair jumps to the
                                    // partner portal. Once the flag is set, any yellow portal acts
                                    // as a straight pass-through, and the flag is not cleared
                                    // anywhere in this method.
                                    if (!isAlreadyVisitPortal)
                                    {

                                        // If the current cell is portal 1, the trace jumps to
                                        // portal 2. Any other yellow portal cell jumps to portal
                                        // 1.
                                        if (PortalYellow1.X == _row && PortalYellow1.Y == _col)
                                        {
                                            // A portal is entered only against the way it faces,
                                            // so travel moving right must meet a portal facing
                                            // Left. A direction that does not match the facing
                                            // falls through every branch and the trace stops.
                                            if (inComing == "R" && CurrentPosition == "PortalYellowLeft")
                                            {
                                                // The flag is set before the jump. This lets the
                                                // partner portal, reached by the call below, take
                                                // the pass-through branch instead of jumping
                                                // straight back.
                                                isAlreadyVisitPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                // Character 12 of "PortalYellowRight" is 'R', the
                                                // first letter of the direction word. The trace
                                                // therefore resumes at the partner moving in the
                                                // direction the partner faces. For example, if the
                                                // partner is PortalYellowDown, it continues with
                                                // "D".
                                                CheckForSingleBlock(PortalYellow2.X, PortalYellow2.Y, virtualMatrix[PortalYellow2.X, PortalYellow2.Y][12].ToString());
                                            }
                                            else if (inComing == "L" && CurrentPosition == "PortalYellowRight")
                                            {
                                                isAlreadyVisitPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                CheckForSingleBlock(PortalYellow2.X, PortalYellow2.Y, virtualMatrix[PortalYellow2.X, PortalYellow2.Y][12].ToString());
                                            }
                                            else if (inComing == "U" && CurrentPosition == "PortalYellowDown")
                                            {
                                                isAlreadyVisitPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                CheckForSingleBlock(PortalYellow2.X, PortalYellow2.Y, virtualMatrix[PortalYellow2.X, PortalYellow2.Y][12].ToString());
                                            }
                                            else if (inComing == "D" && CurrentPosition == "PortalYellowUp")
                                            {
                                                isAlreadyVisitPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                CheckForSingleBlock(PortalYellow2.X, PortalYellow2.Y, virtualMatrix[PortalYellow2.X, PortalYellow2.Y][12].ToString());
                                            }

                                        }
                                        else
                                        {
                                            // These branches mirror the ones above, but send the
                                            // trace to portal 1.
                                            if (inComing == "R" && CurrentPosition == "PortalYellowLeft")
                                            {
                                                isAlreadyVisitPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                CheckForSingleBlock(PortalYellow1.X, PortalYellow1.Y, virtualMatrix[PortalYellow1.X, PortalYellow1.Y][12].ToString());
                                            }
                                            else if (inComing == "L" && CurrentPosition == "PortalYellowRight")
                                            {
                                                isAlreadyVisitPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                CheckForSingleBlock(PortalYellow1.X, PortalYellow1.Y, virtualMatrix[PortalYellow1.X, PortalYellow1.Y][12].ToString());
                                            }
                                            else if (inComing == "U" && CurrentPosition == "PortalYellowDown")
                                            {
                                                isAlreadyVisitPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                CheckForSingleBlock(PortalYellow1.X, PortalYellow1.Y, virtualMatrix[PortalYellow1.X, PortalYellow1.Y][12].ToString());
                                            }
                                            else if (inComing == "D" && CurrentPosition == "PortalYellowUp")
                                            {
                                                isAlreadyVisitPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                CheckForSingleBlock(PortalYellow1.X, PortalYellow1.Y, virtualMatrix[PortalYellow1.X, PortalYellow1.Y][12].ToString());
                                            }

                                        }
                                    }
                                    else
                                    {
                                        // When the flag is already set, the portal behaves like a
                                        // cross and continues travel unchanged in whatever
                                        // direction arrives. This is the branch the partner portal
                                        // takes right after a jump, so the trace leaves it in the
                                        // direction it faces.
                                        if (inComing == "R")
                                        {
                                            _listOfBlocks.Add(new Block(_row, _col));
                                            CheckForSingle("R", _row, _col);
                                        }
                                        else if (inComing == "L")
                                        {
                                            _listOfBlocks.Add(new Block(_row, _col));
                                            CheckForSingle("L", _row, _col);
                                        }
                                        else if (inComing == "U")
                                        {
                                            _listOfBlocks.Add(new Block(_row, _col));
                                            CheckForSingle("U", _row, _col);
                                        }
                                        else if (inComing == "D")
                                        {
                                            _listOfBlocks.Add(new Block(_row, _col));
                                            CheckForSingle("D", _row, _col);
                                        }
                                    }
                                }
                                break;

                            // Violet portals follow the yellow rules exactly, using their own flag
                            // and their own PortalViolet1 and PortalViolet2 positions. This means
                            // one colour can jump even after another colour has been used.
                            case "PortalVioletUp":
                            case "PortalVioletLeft":
                            case "PortalVioletRight":
                            case "PortalVioletDown":
                                {


                                    // Only the first entry into a violet portal jumps; after that,
                                    // violet portals only pass travel straight through.
                                    if (!isAlreadyVisitVioletPortal)
                                    {

                                        // If the current cell is violet portal 1, the trace jumps
                                        // to portal 2; any other violet portal cell jumps to
                                        // portal 1.
                                        if (PortalViolet1.X == _row && PortalViolet1.Y == _col)
                                        {
                                            // Entry requires travel against the facing: moving
                                            // right into a Left portal, moving left into a Right
                                            // portal, moving up into a Down portal, or moving down
                                            // into an Up portal.
                                            if (inComing == "R" && CurrentPosition == "PortalVioletLeft")
                                            {
                                                isAlreadyVisitVioletPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                // "PortalViolet" is also twelve characters long, so
                                                // index 12 again reads the first letter of the
                                                // partner's facing. That letter is used as the new
                                                // direction of travel.
                                                CheckForSingleBlock(PortalViolet2.X, PortalViolet2.Y, virtualMatrix[PortalViolet2.X, PortalViolet2.Y][12].ToString());
                                            }
                                            else if (inComing == "L" && CurrentPosition == "PortalVioletRight")
                                            {
                                                isAlreadyVisitVioletPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                CheckForSingleBlock(PortalViolet2.X, PortalViolet2.Y, virtualMatrix[PortalViolet2.X, PortalViolet2.Y][12].ToString());
                                            }
                                            else if (inComing == "U" && CurrentPosition == "PortalVioletDown")
                                            {
                                                isAlreadyVisitVioletPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                CheckForSingleBlock(PortalViolet2.X, PortalViolet2.Y, virtualMatrix[PortalViolet2.X, PortalViolet2.Y][12].ToString());
                                            }
                                            else if (inComing == "D" && CurrentPosition == "PortalVioletUp")
                                            {
                                                isAlreadyVisitVioletPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                CheckForSingleBlock(PortalViolet2.X, PortalViolet2.Y, virtualMatrix[PortalViolet2.X, PortalViolet2.Y][12].ToString());
                                            }

                                        }
                                        else
                                        {
                                            // This mirror of the branches above sends the trace
                                            // from violet portal 2 to portal 1.
                                            if (inComing == "R" && CurrentPosition == "PortalVioletLeft")
                                            {
                                                isAlreadyVisitVioletPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                CheckForSingleBlock(PortalViolet1.X, PortalViolet1.Y, virtualMatrix[PortalViolet1.X, PortalViolet1.Y][12].ToString());
                                            }
                                            else if (inComing == "L" && CurrentPosition == "PortalVioletRight")
                                            {
                                                isAlreadyVisitVioletPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                CheckForSingleBlock(PortalViolet1.X, PortalViolet1.Y, virtualMatrix[PortalViolet1.X, PortalViolet1.Y][12].ToString());
                                            }
                                            else if (inComing == "U" && CurrentPosition == "PortalVioletDown")
                                            {
                                                isAlreadyVisitVioletPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                CheckForSingleBlock(PortalViolet1.X, PortalViolet1.Y, virtualMatrix[PortalViolet1.X, PortalViolet1.Y][12].ToString());
                                            }
                                            else if (inComing == "D" && CurrentPosition == "PortalVioletUp")
                                            {
                                                isAlreadyVisitVioletPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                CheckForSingleBlock(PortalViolet1.X, PortalViolet1.Y, virtualMatrix[PortalViolet1.X, PortalViolet1.Y][12].ToString());
                                            }

                                        }
                                    }
                                    else
                                    {
                                        // After the violet flag is set, a violet portal acts as a
                                        // cross. This includes the partner portal reached
                                        // immediately after the jump.
                                        if (inComing == "R")
                                        {
                                            _listOfBlocks.Add(new Block(_row, _col));
                                            CheckForSingle("R", _row, _col);
                                        }
                                        else if (inComing == "L")
                                        {
                                            _listOfBlocks.Add(new Block(_row, _col));
                                            CheckForSingle("L", _row, _col);
                                        }
                                        else if (inComing == "U")
                                        {
                                            _listOfBlocks.Add(new Block(_row, _col));
                                            CheckForSingle("U", _row, _col);
                                        }
                                        else if (inComing == "D")
                                        {
                                            _listOfBlocks.Add(new Block(_row, _col));
                                            CheckForSingle("D", _row, _col);
                                        }
                                    }
                                }
                                break;

                            // Green portals follow the same rules with their own flag and their
                            // own pair of positions. The only difference is the character index
                            // used to read the partner's facing.
                            case "PortalGreenUp":
                            case "PortalGreenLeft":
                            case "PortalGreenRight":
                            case "PortalGreenDown":
                                {


                                    // Only the first entry into a green portal jumps; later
                                    // entries pass travel straight through.
                                    if (!isAlreadyVisitGreenPortal)
                                    {

                                        // If the current cell is green portal 1, the trace jumps
                                        // to portal 2; any other green portal cell jumps to portal
                                        // 1.
                                        if (PortalGreen1.X == _row && PortalGreen1.Y == _col)
                                        {
                                            if (inComing == "R" && CurrentPosition == "PortalGreenLeft")
                                            {
                                                isAlreadyVisitGreenPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                // "PortalGreen" is eleven characters long, one fewer
                                                // than the other two colours, so the facing letter
                                                // sits at index 11. For example, "PortalGreenUp"[11]
                                                // is 'U', and the trace continues upward from the
                                                // partner.
                                                CheckForSingleBlock(PortalGreen2.X, PortalGreen2.Y, virtualMatrix[PortalGreen2.X, PortalGreen2.Y][11].ToString());
                                            }
                                            else if (inComing == "L" && CurrentPosition == "PortalGreenRight")
                                            {
                                                isAlreadyVisitGreenPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                CheckForSingleBlock(PortalGreen2.X, PortalGreen2.Y, virtualMatrix[PortalGreen2.X, PortalGreen2.Y][11].ToString());
                                            }
                                            else if (inComing == "U" && CurrentPosition == "PortalGreenDown")
                                            {
                                                isAlreadyVisitGreenPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                CheckForSingleBlock(PortalGreen2.X, PortalGreen2.Y, virtualMatrix[PortalGreen2.X, PortalGreen2.Y][11].ToString());
                                            }
                                            else if (inComing == "D" && CurrentPosition == "PortalGreenUp")
                                            {
                                                isAlreadyVisitGreenPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                CheckForSingleBlock(PortalGreen2.X, PortalGreen2.Y, virtualMatrix[PortalGreen2.X, PortalGreen2.Y][11].ToString());
                                            }

                                        }
                                        else
                                        {
                                            // This mirror of the branches above sends the trace
                                            // from green portal 2 to portal 1.
                                            if (inComing == "R" && CurrentPosition == "PortalGreenLeft")
                                            {
                                                isAlreadyVisitGreenPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                CheckForSingleBlock(PortalGreen1.X, PortalGreen1.Y, virtualMatrix[PortalGreen1.X, PortalGreen1.Y][11].ToString());
                                            }
                                            else if (inComing == "L" && CurrentPosition == "PortalGreenRight")
                                            {
                                                isAlreadyVisitGreenPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                CheckForSingleBlock(PortalGreen1.X, PortalGreen1.Y, virtualMatrix[PortalGreen1.X, PortalGreen1.Y][11].ToString());
                                            }
                                            else if (inComing == "U" && CurrentPosition == "PortalGreenDown")
                                            {
                                                isAlreadyVisitGreenPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                CheckForSingleBlock(PortalGreen1.X, PortalGreen1.Y, virtualMatrix[PortalGreen1.X, PortalGreen1.Y][11].ToString());
                                            }
                                            else if (inComing == "D" && CurrentPosition == "PortalGreenUp")
                                            {
                                                isAlreadyVisitGreenPortal = true;
                                                _listOfBlocks.Add(new Block(_row, _col));
                                                CheckForSingleBlock(PortalGreen1.X, PortalGreen1.Y, virtualMatrix[PortalGreen1.X, PortalGreen1.Y][11].ToString());
                                            }

                                        }

                                    }
                                    else
                                    {
                                        // After the green flag is set, a green portal passes the
                                        // incoming direction through unchanged, like a cross.
                                        if (inComing == "R")
                                        {
                                            _listOfBlocks.Add(new Block(_row, _col));
                                            CheckForSingle("R", _row, _col);
                                        }
                                        else if (inComing == "L")
                                        {
                                            _listOfBlocks.Add(new Block(_row, _col));
                                            CheckForSingle("L", _row, _col);
                                        }
                                        else if (inComing == "U")
                                        {
                                            _listOfBlocks.Add(new Block(_row, _col));
                                            CheckForSingle("U", _row, _col);
                                        }
                                        else if (inComing == "D")
                                        {
                                            _listOfBlocks.Add(new Block(_row, _col));
                                            CheckForSingle("D", _row, _col);
                                        }
                                    }

                                }
                                break;


                        }
                    }
                }
            }

        }



        /// <summary>
        /// Passes every argument, including the isNotRelativeTarget default of false, unchanged to
        /// screenManager.UpdateTween, and adds no logic of its own.
        /// </summary>
        public void UpdateTween(TweenTexture2D _tweenObject, int _accessor, float duration, float TargetPosition, bool isNotRelativeTarget = false)
        {
            screenManager.UpdateTween(_tweenObject, _accessor, duration, TargetPosition, isNotRelativeTarget);
        }


    }
}
