/*
 * Turns the board cell the ball has just reached into the ball's next motion, runs a tap-driven
 * board editor, and draws the play screen. Each cell of virtualMatrix holds a piece name. The
 * cell-based update methods read that name and work out the tile's corners and edge midpoints from
 * leftGap, upperGap, imageWidth and imageHeight. They then write shared ball fields: islinearPath
 * chooses between a straight move to _ballFinalPosition and an arc around _ballCenter given by
 * _ballRotation, maxRotation and direction, and _ballLastDirection carries the exit direction into
 * the next cell's call. isUpdatePath is only ever set to true here, so a piece that rejects the
 * incoming direction leaves every ball field unchanged. The moving-mode variant also steps
 * _startRow/_startCol toward the next cell and flags failure when no piece accepted the ball.
 */
using SpriteReader;
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace Shared
{
    sealed partial class GamePlay : GameScreen
    {
        /// <summary>
        /// Sets up the ball's motion through cell (_row, _col) from its piece name and the
        /// direction the ball arrived in (_ballLastDirection). Straight pieces keep the direction
        /// and aim at an edge midpoint. Curves swap it for the turned direction and set an arc
        /// pivoted on a tile corner. A name with no case, or a direction the piece does not accept,
        /// changes nothing, including isUpdatePath.
        /// </summary>
        public void UpdateVariablesAccordingToPieces(int _row, int _col)
        {
            string currentValue = virtualMatrix[_row, _col];
            // Pixel geometry of the cell. With leftGap 40, upperGap 100, 80x80 tiles and cell
            // (1,2), the tile's top-left is (200,180), its centre is (240,220) and the bottom
            // midpoint is (240,260). imageWidth and imageHeight are passed to Rectangle below, so
            // they are integers and the /2 halves truncate: a 75-pixel tile gives 37.
            Vector2 currentTile = new Vector2(leftGap + _col * imageWidth, upperGap + _row * imageHeight);
            Vector2 currentCenter = currentTile + new Vector2(imageWidth / 2, imageHeight / 2);
            Vector2 currentCenterDown = currentCenter + new Vector2(0, imageHeight / 2);
            Vector2 currentCenterUp = currentCenter - new Vector2(0, imageHeight / 2);
            Vector2 currentCenterLeft = currentCenter - new Vector2(imageWidth / 2, 0);
            Vector2 currentCenterRight = currentCenter + new Vector2(imageWidth / 2, 0);

            // Corner pivots for the arcs. In the example above, currentUpRight is the top-right
            // corner (280,180), and currentDownLeft works out to the bottom-left corner (200,260).
            // The bottom-right corner is formed later as currentDownLeft plus one tile width.
            Vector2 currentUpRight = currentTile + new Vector2(imageWidth, 0);
            Vector2 currentDownLeft = currentCenterDown - new Vector2(imageWidth / 2, 0);

            // Matching is exact on the piece name, so "None" or any unknown name falls through
            // without touching the ball state.
            switch (currentValue)
            {
                // Start pieces place the ball at the tile centre, offset by start_Extra, and send
                // it straight to the edge named by the suffix. They also seed _ballLastDirection,
                // which every later piece reads.
                case "StartCD":
                    islinearPath = true;
                    _ballPosition = currentCenter + start_Extra;
                    _ballFinalPosition = currentCenterDown;
                    isUpdatePath = true;
                    _ballLastDirection = "Down";
                    break;
                case "StartCL":
                    islinearPath = true;
                    _ballPosition = currentCenter + start_Extra;
                    _ballFinalPosition = currentCenterLeft;
                    isUpdatePath = true;
                    _ballLastDirection = "Left";
                    break;
                case "StartCR":
                    islinearPath = true;
                    _ballPosition = currentCenter + start_Extra;
                    _ballFinalPosition = currentCenterRight;
                    isUpdatePath = true;
                    _ballLastDirection = "Right";
                    break;
                case "StartCU":
                    islinearPath = true;
                    _ballPosition = currentCenter + start_Extra;
                    _ballFinalPosition = currentCenterUp;
                    isUpdatePath = true;
                    _ballLastDirection = "Up";
                    break;
                // Vertical straight accepts only Down or Up and aims at the matching edge
                // midpoint. The direction stays the same because the ball leaves the way it
                // entered.
                case "MovableV":
                case "FixedV":
                    if (_ballLastDirection == "Down")
                    {
                        islinearPath = true;
                        isUpdatePath = true;
                        _ballFinalPosition = currentCenterDown;
                    }
                    else if (_ballLastDirection == "Up")
                    {
                        islinearPath = true;
                        isUpdatePath = true;
                        _ballFinalPosition = currentCenterUp;
                    }
                    break;
                // A cross accepts all four directions and passes the ball straight through to the
                // opposite edge midpoint.
                case "FixedCross":
                case "MovableCross":
                    if (_ballLastDirection == "Down")
                    {
                        islinearPath = true;
                        isUpdatePath = true;
                        _ballFinalPosition = currentCenterDown;
                    }
                    else if (_ballLastDirection == "Up")
                    {
                        islinearPath = true;
                        isUpdatePath = true;
                        _ballFinalPosition = currentCenterUp;
                    }
                    else if (_ballLastDirection == "Left")
                    {
                        islinearPath = true;
                        isUpdatePath = true;
                        _ballFinalPosition = currentCenterLeft;
                    }
                    else if (_ballLastDirection == "Right")
                    {
                        islinearPath = true;
                        isUpdatePath = true;
                        _ballFinalPosition = currentCenterRight;
                    }
                    break;
                // Curve pivoted on the top-right corner. Arriving Down, the ball leaves Right,
                // with the arc running from 0 to 90 degrees and direction -1. Arriving Left, it
                // leaves Up, with the angles swapped and direction 1. Any other arrival leaves the
                // state untouched.
                case "MovableUR":
                case "FixedUR":
                    if (_ballLastDirection == "Down")
                    {
                        islinearPath = false;
                        _ballCenter = currentUpRight;
                        isUpdatePath = true;
                        _ballRotation = MathHelper.ToRadians(0);
                        maxRotation = MathHelper.ToRadians(90);
                        direction = -1;
                        _ballLastDirection = "Right";
                    }
                    else if (_ballLastDirection == "Left")
                    {
                        islinearPath = false;
                        _ballCenter = currentUpRight;
                        isUpdatePath = true;
                        _ballRotation = MathHelper.ToRadians(90);
                        maxRotation = MathHelper.ToRadians(0);
                        direction = 1;
                        _ballLastDirection = "Up";
                    }
                    break;
                // Curve pivoted on the bottom-left corner. Arriving Right, the ball leaves Down,
                // with the arc running from -90 to -180 degrees. Arriving Up, it leaves Left, with
                // the arc running from 180 to 270. The two branches use opposite signs in
                // direction.
                case "MovableLD":
                case "FixedLD":
                    if (_ballLastDirection == "Right")
                    {
                        islinearPath = false;
                        _ballCenter = currentDownLeft;
                        isUpdatePath = true;
                        _ballRotation = MathHelper.ToRadians(-90);
                        maxRotation = MathHelper.ToRadians(-180);
                        direction = 1;
                        _ballLastDirection = "Down";
                    }
                    else if (_ballLastDirection == "Up")
                    {
                        islinearPath = false;
                        _ballCenter = currentDownLeft;
                        isUpdatePath = true;

                        _ballRotation = MathHelper.ToRadians(180);
                        maxRotation = MathHelper.ToRadians(270);
                        direction = -1;
                        _ballLastDirection = "Left";
                    }
                    break;
                // Curve pivoted on the bottom-right corner, which is currentDownLeft shifted by
                // one tile width. Arriving Up, the ball leaves Right (0 to -90 degrees). Arriving
                // Left, it leaves Down (270 to 360 degrees).
                case "MovableDR":
                case "FixedDR":
                    if (_ballLastDirection == "Up")
                    {
                        islinearPath = false;
                        _ballCenter = currentDownLeft + new Vector2(imageWidth, 0);
                        isUpdatePath = true;

                        _ballRotation = MathHelper.ToRadians(0);
                        maxRotation = MathHelper.ToRadians(-90);
                        direction = 1;
                        _ballLastDirection = "Right";
                    }
                    else if (_ballLastDirection == "Left")
                    {
                        islinearPath = false;
                        _ballCenter = currentDownLeft + new Vector2(imageWidth, 0);
                        isUpdatePath = true;

                        _ballRotation = MathHelper.ToRadians(270);
                        maxRotation = MathHelper.ToRadians(360);
                        direction = -1;
                        _ballLastDirection = "Down";
                    }
                    break;
                // Curve pivoted on the tile's top-left corner (currentTile). Arriving Right, the
                // ball leaves Up (90 to 180 degrees, direction -1). Arriving Down, it leaves Left
                // (180 to 90 degrees, direction 1).
                case "MovableLU":
                case "FixedLU":
                    if (_ballLastDirection == "Right")
                    {
                        islinearPath = false;
                        _ballCenter = currentTile;
                        isUpdatePath = true;

                        _ballRotation = MathHelper.ToRadians(90);
                        maxRotation = MathHelper.ToRadians(180);
                        _ballLastDirection = "Up";
                        direction = -1;
                    }
                    else if (_ballLastDirection == "Down")
                    {
                        islinearPath = false;
                        _ballCenter = currentTile;
                        isUpdatePath = true;

                        _ballRotation = MathHelper.ToRadians(180);
                        maxRotation = MathHelper.ToRadians(90);
                        _ballLastDirection = "Left";
                        direction = 1;
                    }
                    break;
                // Horizontal straight accepts only Right or Left.
                case "MovableH":
                case "FixedH":
                    if (_ballLastDirection == "Right")
                    {
                        islinearPath = true;
                        isUpdatePath = true;
                        _ballFinalPosition = currentCenterRight;
                    }
                    else if (_ballLastDirection == "Left")
                    {
                        islinearPath = true;
                        isUpdatePath = true;
                        _ballFinalPosition = currentCenterLeft;
                    }
                    break;
                // Portals work in two phases chosen by lastIndex. If lastIndex does not yet
                // contain this colour's name, the portal sound plays and the ball travels to this
                // cell's centre. If it does, the ball is placed at a portal centre and given the
                // portal's exit direction.
                case "PortalYellowRight":
                case "PortalYellowLeft":
                case "PortalYellowUp":
                case "PortalYellowDown":
                    if (lastIndex.Contains("PortalYellow"))
                    {
                        // Portal cells are stored with X as the row and Y as the column. This cell
                        // is compared against PortalYellow1, and any other cell is treated as
                        // PortalYellow2. The centre is then rebuilt the same way as currentCenter.
                        if (_row == PortalYellow1.X && _col == PortalYellow1.Y)
                        {
                            _ballPosition = new Vector2(leftGap + PortalYellow1.Y * imageWidth + imageWidth / 2, upperGap + PortalYellow1.X * imageHeight + imageHeight / 2);
                        }
                        else
                        {
                            _ballPosition = new Vector2(leftGap + PortalYellow2.Y * imageWidth + imageWidth / 2, upperGap + PortalYellow2.X * imageHeight + imageHeight / 2);
                        }
                        
                        // The exit direction is the piece name minus the colour prefix, so
                        // "PortalYellowRight" gives "Right". Setting the final position equal to
                        // the position makes this a zero-length straight move.
                        _ballLastDirection = currentValue.Replace("PortalYellow","");
                        _ballFinalPosition = _ballPosition;
                        islinearPath = true;
                        isUpdatePath = true;
                    }
                    else
                    {
                        AudioManager.PlaySound("portal");
                        islinearPath = true;
                        isUpdatePath = true;
                        _ballFinalPosition = currentCenter;
                    }
                    break;
                case "PortalVioletRight":
                case "PortalVioletLeft":
                case "PortalVioletUp":
                case "PortalVioletDown":
                    // Same two-phase handling as the yellow portal, keyed on "PortalViolet" and
                    // the PortalViolet1/PortalViolet2 cells.
                    if (lastIndex.Contains("PortalViolet"))
                    {
                        if (_row == PortalViolet1.X && _col == PortalViolet1.Y)
                        {
                            _ballPosition = new Vector2(leftGap + PortalViolet1.Y * imageWidth + imageWidth / 2, upperGap + PortalViolet1.X * imageHeight + imageHeight / 2);
                        }
                        else
                        {
                            _ballPosition = new Vector2(leftGap + PortalViolet2.Y * imageWidth + imageWidth / 2, upperGap + PortalViolet2.X * imageHeight + imageHeight / 2);
                        }
                        
                        _ballLastDirection = currentValue.Replace("PortalViolet", "");
                        _ballFinalPosition = _ballPosition;
                        islinearPath = true;
                        isUpdatePath = true;
                    }
                    else
                    {
                        AudioManager.PlaySound("portal");
                        islinearPath = true;
                        isUpdatePath = true;
                        _ballFinalPosition = currentCenter;
                    }
                    break;
                case "PortalGreenRight":
                case "PortalGreenLeft":
                case "PortalGreenUp":
                case "PortalGreenDown":
                    // Same two-phase handling again, keyed on "PortalGreen" and the
                    // PortalGreen1/PortalGreen2 cells.
                    if (lastIndex.Contains("PortalGreen"))
                    {
                        if (_row == PortalGreen1.X && _col == PortalGreen1.Y)
                        {
                            _ballPosition = new Vector2(leftGap + PortalGreen1.Y * imageWidth + imageWidth / 2, upperGap + PortalGreen1.X * imageHeight + imageHeight / 2);
                        }
                        else
                        {
                            _ballPosition = new Vector2(leftGap + PortalGreen2.Y * imageWidth + imageWidth / 2, upperGap + PortalGreen2.X * imageHeight + imageHeight / 2);
                        }
                        
                        _ballLastDirection = currentValue.Replace("PortalGreen", "");
                        _ballFinalPosition = _ballPosition;
                        islinearPath = true;
                        isUpdatePath = true;
                    }
                    else
                    {
                        AudioManager.PlaySound("portal");
                        islinearPath = true;
                        isUpdatePath = true;
                        _ballFinalPosition = currentCenter;
                    }
                    break;
                // A double-curve tile acts as one of two single curves, chosen by the arrival
                // direction. Arriving Up or Left uses the bottom-right curve, so Up leaves Right
                // and Left leaves Down. Arriving Right or Down uses the top-left curve, so Right
                // leaves Up and Down leaves Left. The pivot is computed here and handed to the
                // Vector2 overload.
                case "FixedLUDR":
                case "MovableLUDR":
                    if (_ballLastDirection == "Up" || _ballLastDirection == "Left")
                        UpdateVariablesAccordingToPieces(currentDownLeft + new Vector2(imageWidth, 0), "FixedDR");
                    
                    else
                        UpdateVariablesAccordingToPieces(currentTile, "FixedLU");
                    break;
                // The other double curve: arriving Left or Down uses the top-right curve, so Down
                // leaves Right and Left leaves Up. Arriving Right or Up uses the bottom-left
                // curve, so Right leaves Down and Up leaves Left.
                case "MovableLDUR":
                case "FixedLDUR":
                    if (_ballLastDirection == "Left" || _ballLastDirection == "Down")
                        UpdateVariablesAccordingToPieces(currentUpRight, "FixedUR");
                    else
                        UpdateVariablesAccordingToPieces(currentDownLeft, "FixedLD");
                    break;
                // End pieces keep the current direction and send the ball straight to the tile
                // centre, offset by end_Extra.
                case "EndCR":
                case "EndCU":
                case "EndCD":
                case "EndCL":
                    islinearPath = true;
                    _ballFinalPosition = currentCenter + end_Extra;
                    isUpdatePath = true;
                    break;
            }
        }

        /// <summary>
        /// Same piece handling as the cell-based method, with two additions. It records the visited
        /// cell in _lastRow/_lastCol, and each accepted piece moves _startRow or _startCol one step
        /// toward the exit side. For example, a horizontal piece entered Right increments
        /// _startCol. Cross, portal and double-curve pieces have no case here, so in "Moving" mode
        /// reaching one of them counts as a failure.
        /// </summary>
        public void UpdateVariablesAccordingToPiecesForMovingMode(int _row, int _col)
        {
            _lastRow = _row;
            _lastCol = _col;
            string currentValue = virtualMatrix[_row, _col];
            Vector2 currentTile = new Vector2(leftGap + _col * imageWidth, upperGap + _row * imageHeight);
            Vector2 currentCenter = currentTile + new Vector2(imageWidth / 2, imageHeight / 2);
            Vector2 currentCenterDown = currentCenter + new Vector2(0, imageHeight / 2);
            Vector2 currentCenterUp = currentCenter - new Vector2(0, imageHeight / 2);
            Vector2 currentCenterLeft = currentCenter - new Vector2(imageWidth / 2, 0);
            Vector2 currentCenterRight = currentCenter + new Vector2(imageWidth / 2, 0);

            Vector2 currentUpRight = currentTile + new Vector2(imageWidth, 0);
            Vector2 currentDownLeft = currentCenterDown - new Vector2(imageWidth / 2, 0);

            // The cases and angles match the method above. The only difference is the
            // _startRow/_startCol step in each accepted branch.
            switch (currentValue)
            {
                // Start pieces step the tracked cell in their exit direction: Down increments the
                // row, Left decrements the column, and so on.
                case "StartCD":
                    islinearPath = true;
                    _ballPosition = currentCenter + start_Extra;
                    _ballFinalPosition = currentCenterDown;
                    isUpdatePath = true;
                    _ballLastDirection = "Down";
                    _startRow++;
                    break;
                case "StartCL":
                    islinearPath = true;
                    _ballPosition = currentCenter + start_Extra;
                    _ballFinalPosition = currentCenterLeft;
                    isUpdatePath = true;
                    _ballLastDirection = "Left";
                    _startCol--;
                    break;
                case "StartCR":
                    islinearPath = true;
                    _ballPosition = currentCenter + start_Extra;
                    _ballFinalPosition = currentCenterRight;
                    isUpdatePath = true;
                    _ballLastDirection = "Right";
                    _startCol++;
                    break;
                case "StartCU":
                    islinearPath = true;
                    _ballPosition = currentCenter + start_Extra;
                    _ballFinalPosition = currentCenterUp;
                    isUpdatePath = true;
                    _ballLastDirection = "Up";
                    _startRow--;
                    break;
                case "MovableV":
                case "FixedV":
                    if (_ballLastDirection == "Down")
                    {
                        islinearPath = true;
                        isUpdatePath = true;
                        _ballFinalPosition = currentCenterDown;
                        _startRow++;
                    }
                    else if (_ballLastDirection == "Up")
                    {
                        islinearPath = true;
                        isUpdatePath = true;
                        _ballFinalPosition = currentCenterUp;
                        _startRow--;
                    }
                    break;
                // For curves, the step follows the new exit direction, not the arrival direction.
                // A top-right curve entered Down exits Right, so it is the column that grows.
                case "MovableUR":
                case "FixedUR":
                    if (_ballLastDirection == "Down")
                    {
                        islinearPath = false;
                        _ballCenter = currentUpRight;
                        isUpdatePath = true;
                        _ballRotation = MathHelper.ToRadians(0);
                        maxRotation = MathHelper.ToRadians(90);
                        direction = -1;
                        _ballLastDirection = "Right";
                        _startCol++;
                    }
                    else if (_ballLastDirection == "Left")
                    {
                        islinearPath = false;
                        _ballCenter = currentUpRight;
                        isUpdatePath = true;
                        _ballRotation = MathHelper.ToRadians(90);
                        maxRotation = MathHelper.ToRadians(0);
                        direction = 1;
                        _ballLastDirection = "Up";
                        _startRow--;
                    }
                    break;
                case "MovableLD":
                case "FixedLD":
                    if (_ballLastDirection == "Right")
                    {
                        islinearPath = false;
                        _ballCenter = currentDownLeft;
                        isUpdatePath = true;
                        _ballRotation = MathHelper.ToRadians(-90);
                        maxRotation = MathHelper.ToRadians(-180);
                        direction = 1;
                        _ballLastDirection = "Down";
                        _startRow++;
                    }
                    else if (_ballLastDirection == "Up")
                    {
                        islinearPath = false;
                        _ballCenter = currentDownLeft;
                        isUpdatePath = true;

                        _ballRotation = MathHelper.ToRadians(180);
                        maxRotation = MathHelper.ToRadians(270);
                        direction = -1;
                        _ballLastDirection = "Left";
                        _startCol--;
                    }
                    break;
                case "MovableDR":
                case "FixedDR":
                    if (_ballLastDirection == "Up")
                    {
                        islinearPath = false;
                        _ballCenter = currentDownLeft + new Vector2(imageWidth, 0);
                        isUpdatePath = true;

                        _ballRotation = MathHelper.ToRadians(0);
                        maxRotation = MathHelper.ToRadians(-90);
                        direction = 1;
                        _ballLastDirection = "Right";
                        _startCol++;
                    }
                    else if (_ballLastDirection == "Left")
                    {
                        islinearPath = false;
                        _ballCenter = currentDownLeft + new Vector2(imageWidth, 0);
                        isUpdatePath = true;

                        _ballRotation = MathHelper.ToRadians(270);
                        maxRotation = MathHelper.ToRadians(360);
                        direction = -1;
                        _ballLastDirection = "Down";
                        _startRow++;
                    }
                    break;
                case "MovableLU":
                case "FixedLU":
                    if (_ballLastDirection == "Right")
                    {
                        islinearPath = false;
                        _ballCenter = currentTile;
                        isUpdatePath = true;

                        _ballRotation = MathHelper.ToRadians(90);
                        maxRotation = MathHelper.ToRadians(180);
                        _ballLastDirection = "Up";
                        direction = -1;
                        _startRow--;
                    }
                    else if (_ballLastDirection == "Down")
                    {
                        islinearPath = false;
                        _ballCenter = currentTile;
                        isUpdatePath = true;

                        _ballRotation = MathHelper.ToRadians(180);
                        maxRotation = MathHelper.ToRadians(90);
                        _ballLastDirection = "Left";
                        direction = 1;
                        _startCol--;
                    }
                    break;
                case "MovableH":
                case "FixedH":
                    if (_ballLastDirection == "Right")
                    {
                        islinearPath = true;
                        isUpdatePath = true;
                        _ballFinalPosition = currentCenterRight;
                        _startCol++;
                    }
                    else if (_ballLastDirection == "Left")
                    {
                        islinearPath = true;
                        isUpdatePath = true;
                        _ballFinalPosition = currentCenterLeft;
                        _startCol--;
                    }
                    break;
                // End pieces leave _startRow/_startCol where they are, since the ball stops here.
                case "EndCR":
                case "EndCU":
                case "EndCD":
                case "EndCL":
                    islinearPath = true;
                    _ballFinalPosition = currentCenter + end_Extra;
                    isUpdatePath = true;
                    break;
            }
            // Nothing in this method sets isUpdatePath to false, so the check only fires when it
            // was already false on entry and no piece accepted the ball. It then marks the level
            // failed rather than complete, but only in "Moving" mode.
            if (!isUpdatePath && modeString == "Moving")
            {
                islevelComplete = false;
                islevelFailed = true;
            }
        }

        #region Touch Functions
        /// <summary>
        /// Applies a single-curve piece with a pivot the caller already computed; it is used by the
        /// double-curve cases. Unlike the cell-based cases, isUpdatePath is set unconditionally,
        /// and any arrival other than the first-tested one takes the else branch. This is correct
        /// only for the two directions each double curve routes here.
        /// </summary>
        private void UpdateVariablesAccordingToPieces(Vector2 _pos, string _piece)
        {
            switch (_piece)
            {
                case "MovableUR":
                case "FixedUR":
                    islinearPath = false;
                    _ballCenter = _pos;
                    isUpdatePath = true;
                    // Entered Down, the ball leaves Right. Every other arrival is treated as Left,
                    // leaving Up.
                    if (_ballLastDirection == "Down")
                    {
                        _ballRotation = MathHelper.ToRadians(0);
                        maxRotation = MathHelper.ToRadians(90);
                        direction = -1;
                        _ballLastDirection = "Right";
                    }
                    else
                    {
                        _ballRotation = MathHelper.ToRadians(90);
                        maxRotation = MathHelper.ToRadians(0);
                        direction = 1;
                        _ballLastDirection = "Up";
                    }
                    break;
                case "MovableLD":
                case "FixedLD":
                    islinearPath = false;
                    _ballCenter = _pos;
                    isUpdatePath = true;
                    // Entered Right, the ball leaves Down. Every other arrival is treated as Up,
                    // leaving Left.
                    if (_ballLastDirection == "Right")
                    {
                        _ballRotation = MathHelper.ToRadians(-90);
                        maxRotation = MathHelper.ToRadians(-180);
                        direction = 1;
                        _ballLastDirection = "Down";
                    }
                    else
                    {
                        _ballRotation = MathHelper.ToRadians(180);
                        maxRotation = MathHelper.ToRadians(270);
                        direction = -1;
                        _ballLastDirection = "Left";
                    }
                    break;
                case "MovableDR":
                case "FixedDR":
                    islinearPath = false;
                    _ballCenter = _pos;
                    isUpdatePath = true;
                    // Entered Up, the ball leaves Right. Every other arrival is treated as Left,
                    // leaving Down.
                    if (_ballLastDirection == "Up")
                    {
                        _ballRotation = MathHelper.ToRadians(0);
                        maxRotation = MathHelper.ToRadians(-90);
                        direction = 1;
                        _ballLastDirection = "Right";
                    }
                    else
                    {
                        _ballRotation = MathHelper.ToRadians(270);
                        maxRotation = MathHelper.ToRadians(360);
                        direction = -1;
                        _ballLastDirection = "Down";
                    }
                    break;
                case "MovableLU":
                case "FixedLU":
                    islinearPath = false;
                    _ballCenter = _pos;
                    isUpdatePath = true;
                    // Entered Right, the ball leaves Up. Every other arrival is treated as Down,
                    // leaving Left.
                    if (_ballLastDirection == "Right")
                    {
                        _ballRotation = MathHelper.ToRadians(90);
                        maxRotation = MathHelper.ToRadians(180);
                        _ballLastDirection = "Up";
                        direction = -1;
                    }
                    else
                    {
                        _ballRotation = MathHelper.ToRadians(180);
                        maxRotation = MathHelper.ToRadians(90);
                        _ballLastDirection = "Left";
                        direction = 1;
                    }
                    break;
            }
        }
        /// <summary>
        /// Handles one tap in board-editing mode. A bottom-strip tap serialises and clears the
        /// board. Otherwise, while isRotationTouchEnable is on, tapped cells get starred. When it
        /// is off, two buttons switch on starring or call ReInitialize, a palette picks a block,
        /// and a tapped cell is painted with the selected block.
        /// </summary>
        private void LevelMakeTouch()
        {
            int k = 0;
            bool isbreak = false;
            // A tap on the bottom strip serialises the board. Cells are joined by ',' and rows by
            // '#', then '~' follows and each starred cell as "r,c#". A 2x2 board A,B/C,D with a
            // star at row 1, column 0 gives "A,B#C,D~1,0#", written as one line on the console. The
            // board is then reset to "None" with no stars.
            if (screenManager.checkPoints(new Rectangle(0, 720, Device_Width, 80)))
            {
                string _matrixString = "";
                for (int r = 0; r < rows; r++)
                {
                    for (int c = 0; c < cols; c++)
                    {
                        if (c == 0)
                        {
                            _matrixString += virtualMatrix[r, c];
                        }
                        else
                        {
                            _matrixString += "," + virtualMatrix[r, c];
                        }
                    }
                    if (r != rows - 1)
                    {
                        _matrixString += "#";
                    }
                }

                //star Matrix
                _matrixString += "~" ;
                // Stars are appended in row-major order, each followed by '#'. A board with no
                // stars therefore ends in a bare '~'.
                for (int r = 0; r < rows; r++)
                {
                    for (int c = 0; c < cols; c++)
                    {
                        if (_starMatrix[r, c])
                        {
                            _matrixString = _matrixString + r + "," + c + "#";
                        }
                    }
                }
                Console.WriteLine(_matrixString);

                // Clearing after printing leaves an empty board. Because isRotationTouchEnable is
                // then false, the rest of this call continues in palette mode.
                for (int r = 0; r < rows; r++)
                {
                    for (int c = 0; c < cols; c++)
                    {
                        virtualMatrix[r, c] = "None";
                        _starMatrix[r, c] = false;
                    }
                }
                isRotationTouchEnable = false;
            }

            // Star mode marks each cell the tap falls in. Rows are scanned bottom to top within
            // each column, and only the first hit per column is marked before moving on to the
            // next column.
            if (isRotationTouchEnable)
            {
                for (int c = 0; c < cols; c++)
                {
                    for (int r = rows - 1; r >= 0; r--)
                    {
                        if (screenManager.checkPoints(new Rectangle(leftGap + c * imageWidth, upperGap + r * imageHeight, imageWidth, imageHeight)))
                        {
                            _starMatrix[r, c] = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                // The two buttons are tested before the palette and return at once. The palette's
                // fourth row spans y 180–240, so a tap that overlaps both is handled as a button
                // press.
                if (screenManager.checkPoints(new Rectangle(390, 210, 60, 60)))
                {
                    isRotationTouchEnable = true;
                    return;
                }
                if (screenManager.checkPoints(new Rectangle(450, 210, 60, 60)))
                {
                    ReInitialize();
                    return;
                }
                // The palette is a 4x8 grid of 60-pixel tiles from the screen origin. k counts
                // tiles in row-major order and stops at the hit, so it equals r*8+c. A tap at
                // (130,70) lands on row 1, column 2, which gives index 10 into _blocks.
                for (int r = 0; r < 4; r++)
                {
                    for (int c = 0; c < 8; c++)
                    {
                        if (screenManager.checkPoints(new Rectangle(c * 60, r * 60, 60, 60)))
                        {
                            selectedColor = k;
                            isbreak = true;
                            break;
                        }
                        k++;
                    }
                    if (isbreak)
                        break;
                }
                // selectedColor is a field, so a tap that misses the palette keeps the earlier
                // choice. A value of -1 means nothing has been picked yet and no cell is painted.
                if (selectedColor != -1)
                {
                    for (int c = 0; c < cols; c++)
                    {
                        // Painting uses the same bottom-to-top scan as starring and overwrites the
                        // cell with the chosen block name. That name is what the piece switches
                        // above match on.
                        for (int r = rows - 1; r >= 0; r--)
                        {
                            if (screenManager.checkPoints(new Rectangle(leftGap + c * imageWidth, upperGap + r * imageHeight, imageWidth, imageHeight)))
                            {
                                virtualMatrix[r, c] = _blocks[selectedColor];
                                break;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Draw Methods
        /// <summary>
        /// Draws the whole play screen with the shared spriteBatch but never calls Begin or End. It
        /// therefore has to run between those calls, or SpriteBatch.Draw throws. Every call passes
        /// layer depth 0, so the batch's sort mode and the call order decide what covers what.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The first call fills the screen with _assets[6]. The next draws _assets[3] at 0.72
            // scale, centred on (Device_Width/2 + 1, 414) because its origin is set to the
            // texture's centre.
            spriteBatch.Draw(_assets[6], new Rectangle(0, 0, Device_Width, Device_Height), Color.White);
            spriteBatch.Draw(_assets[3], new Vector2(Device_Width / 2 + 1, 414), null, Color.White, 0, new Vector2(_assets[3].Width / 2, _assets[3].Height / 2), 0.72f, SpriteEffects.None, 0);
            for (int i = 0; i < _listOfPlates.Count; i++)
            {
                _listOfPlates[i].Draw(spriteBatch);
            }
            // Occupied cells are drawn column by column, from the bottom row up, and "None" cells
            // are skipped.
            for (int i = 0; i < cols; i++)
            {
                for (int j = rows - 1; j >= 0; j--)
                {
                    if (virtualMatrix[j, i] != "None")
                        DrawGems(j, i);
                }
            }
            for (int i = 0; i < _listOfInitials.Count; i++)
            {
                _listOfInitials[i].Draw(spriteBatch);
            }
            // The piece being rotated is drawn from its sprite-sheet entry. The total angle is the
            // sprite's stored angle plus the piece's rotation.
            if (isRotatePiece)
            {
                string imgName = _rotatePiece._imageName;
                spriteBatch.Draw(_rotatePiece._image, _rotatePiece.getPosition(), _sprites[imgName]._source, _rotatePiece.getColor(), _sprites[imgName].angle + _rotatePiece.getRotation(), _sprites[imgName].center, _rotatePiece.getScale(), SpriteEffects.None, 0f);
                // An overlay (_assets[4]) is drawn on the rotating piece at 0.65 of _blockScale.
                // It is turned by currentRotation, converted from degrees, plus the piece's own
                // rotation.
                spriteBatch.Draw(_assets[4], _rotatePiece.getPosition(), null, Color.White, MathHelper.ToRadians(currentRotation) + _rotatePiece.getRotation(), new Vector2(_assets[4].Width / 2, _assets[4].Height / 2), _blockScale * 0.65f, SpriteEffects.None, 0);
            }
            // Only the first help entry is drawn, even when several are queued.
            if (_listOfHelp.Count > 0)
                _listOfHelp[0].Draw(spriteBatch);
            // The path, bottom header, coin, projectile stones, header and bursts are drawn in
            // that order after the board. The base screen draws last.
            DrawPath();
            BottomHeader();
            _coin.Draw(spriteBatch, 0, _coin_position, coin_scale);
            for (int i = 0; i < listOfProjectileStone.Count; i++)
            {
                listOfProjectileStone[i].Draw(spriteBatch);
            }
            DrawHeader();
            for (int i = 0; i < bursts.Count; i++)
                bursts[i].Draw(spriteBatch);
            base.Draw(gameTime);
        }

        /// <summary>
        /// Draws a string of decimal digits from the digit strip in _assets[0], which has 60x64
        /// cells with digit d at x = d*60. Each character is parsed with Convert.ToInt32, so any
        /// non-digit character such as '-' or a space throws FormatException. An empty string draws
        /// nothing.
        /// </summary>
        public void DrawNumber(SpriteBatch spriteBatch, String digits, Vector2 _position, Color color, float _scale)
        {
            // Digit spacing is the 60-pixel cell width scaled and truncated: scale 0.72 gives 43
            // pixels.
            int len = (int)(60 * _scale);
            for (int i = 0; i < digits.Length; i++)
            {
                // Each digit's centre lands at _position + (i*len - 30, -32), because the origin
                // is the cell centre (30,32). At scale 0.5, "42" draws '4' from source x 240
                // centred at _position + (-30,-32), and '2' from source x 120 centred at _position
                // + (0,-32).
                spriteBatch.Draw(_assets[0], _position + new Vector2(i * len - 30, -32), new Rectangle(Convert.ToInt32(digits.Substring(i, 1)) * 60, 0, 60, 64), Color.White, 0, new Vector2(30, 32), _scale, SpriteEffects.None, 0f);
            }
        }
        #endregion
    }
}
