/*
 * Handles touch input for the gameplay screen and the coin-paid level skip. TouchDetection drains
 * the queued gestures: taps go to the rewarded-video button, the skip button, two round buttons
 * (restart, and speed or step-back), or a board cell that starts a 90-degree piece rotation.
 * Horizontal and vertical drags on the board stage a move of a gem, or of a plate's top element,
 * into an empty neighbouring cell. A staged move is held in clickedGem and replaceGem with
 * isPreviousMouseClick and isCurrentMouseClick set, and FindTarget runs after the loop when no
 * target is found yet. ShowSkipConfirmDialog raises an Android dialog whose Yes only sets
 * isSkipConfirmed, while ConfirmSkip charges 50 coins and advances the level.
 */
using System.Xml.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;


using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Android.OS;





namespace Shared
{
    sealed partial class GamePlay : GameScreen
    {
        /// <summary>
        /// Reads every pending gesture from TouchPanel, one per loop pass. A break ends reading for
        /// this call and leaves any later gestures queued for the next call, while a continue skips
        /// just the current gesture. Only gesture types enabled on TouchPanel ever arrive here.
        /// </summary>
        void TouchDetection()
        {

            // ReadGesture removes the gesture it returns, so the loop stops once the queue is
            // empty or a branch breaks out.
            while (TouchPanel.IsGestureAvailable)
            {
                gesture = TouchPanel.ReadGesture();
                if (gesture.GestureType == GestureType.Tap)
                {
                    // A tap that isClickOnAdd reports as handled ends all gesture processing for
                    // this call, so nothing underneath is also hit.
                    if (screenManager.isClickOnAdd())
                        break;

                    // The button's hit box is sized from the asset at index 13, so changing that
                    // texture changes the touch area too.
                    if (screenManager.checkPoints(Rectangle(15, 660, _assets[13].Width, _assets[13].Height)))
                    {
                        if (screenManager.Is_Any_Video_Ad_Available())
                        {
                            // The static flag is set before ShowRewardedVideo is called, so it is
                            // already true when the video flow starts.
                            ScreenManager.free_coins = true;

                            screenManager.ShowRewardedVideo();
                        }
                        else
                        {
                            // With no video ad available, the MessageBox screen is shown instead.
                            // In both cases the break stops any board or button handling for this
                            // tap.
                            screenManager.setCurrentScreen(MessageBox.Instance, true);
                        }
                        break;
                    }

                    // The button is live only while can_skip_level is true. Its hit box is sized
                    // from the asset at index 14.
                    if (can_skip_level && screenManager.checkPoints(Rectangle(110, 670, _assets[14].Width, _assets[14].Height)))
                    {
                        // The 50-coin threshold matches the 50 coins ConfirmSkip deducts, so the
                        // dialog only opens when the player can pay.
                        if (MainPage.TotalCoins >= 50)
                            ShowSkipConfirmDialog();
                        else
                            screenManager.NotEnoughCoins();
                        break;
                    }

                    // Two 60x60 buttons sit at y 660: i = 0 gives x 345 and i = 1 gives 345 + 70 =
                    // 415, leaving a 10-pixel gap between them.
                    for (int i = 0; i < 2; ++i)
                    {
                        if (screenManager.checkPoints(Rectangle(345 + i * 70, 660, 60, 60)))
                        {
                            // The break statements inside this switch only leave the switch. The
                            // tap then falls through to the board-cell check below.
                            switch (i)
                            {
                                case 0:
                                    // Button 0 restarts the current level through ReInitialize.
                                    ReInitialize();
                                    break;
                                case 1:
                                    {
                                        // While the ball is moving, button 1 controls speed. When
                                        // it is not moving, the same button steps back instead.
                                        if (isMoving)
                                        {
                                            // A running timer is cut to 0 on the first press. Only
                                            // a press made once the timer is at or below 0 toggles
                                            // the speed.
                                            if (timer > 0)
                                                timer = 0;
                                            else
                                            {
                                                // _fastButtonFrame switches between 19 and 20, with ball
                                                // speed 5 for 20 and 1 for 19. Any other value
                                                // leaves the speed unchanged.
                                                if (_fastButtonFrame == 19)
                                                {
                                                    _fastButtonFrame = 20;
                                                    _ballSpeed = 5;
                                                }
                                                else if (_fastButtonFrame == 20)
                                                {
                                                    _fastButtonFrame = 19;
                                                    _ballSpeed = 1;
                                                }
                                            }
                                        }
                                        else
                                        {

                                            // Step-back is allowed only while touches are accepted
                                            // and the path is still incomplete.
                                            if (canDetectTouch && !isPathComplete)
                                                StepBack();
                                        }
                                    }
                                    break;
                            }
                        }
                    }

                    // Board taps are ignored while a rotation is animating or touch is locked.
                    // Starting a rotation sets canDetectTouch false, which blocks later taps and
                    // drags until it is set true again.
                    if (!isRotatePiece && canDetectTouch)
                    {
                        // Each cell is tested against the tap. No break follows a hit, so the scan
                        // continues, but canDetectTouch and isRotatePiece change nothing further
                        // in this loop.
                        for (int i = 0; i < rows; ++i)
                        {
                            for (int j = 0; j < cols; ++j)
                            {

                                // Cell rectangles tile from (leftGap, upperGap). With leftGap 20,
                                // upperGap 100, imageWidth and imageHeight 80, cell (1, 2) covers
                                // x 180 to 260 and y 180 to 260. Only cells flagged in
                                // _rotationMatrix can rotate.
                                if (screenManager.checkPoints(Rectangle(leftGap + (j) * imageWidth, upperGap + (i) * imageHeight, imageWidth, imageHeight)) && _rotationMatrix[i, j])
                                {
                                    // When help steps are queued, only the cell named by the first
                                    // step may rotate. A tap anywhere else on the board does
                                    // nothing.
                                    if (_listOfHelp.Count > 0)
                                    {
                                        // Only the exact cell named by the first help step starts
                                        // a rotation. Taps on other rotatable cells are ignored
                                        // until that step is done.
                                        if (i == _listOfHelp[0]._row && j == _listOfHelp[0]._col)
                                        {
                                            // The cell is pushed onto _listOfStates before
                                            // anything changes, recording which cell was rotated.
                                            _listOfStates.Add(new SaveState(i, j));
                                            AudioManager.PlayEffect("rotate");
                                            canDetectTouch = false;
                                            // The cell's stored rotation value is captured here,
                                            // before virtualMatrix is cleared, for use while the
                                            // tween plays.
                                            currentRotation = _rotationValueMatrix[i, j];

                                            // _rotatePiece is a single shared sprite. It is reset
                                            // to rotation 0 and given this cell's image name
                                            // before the 90-degree tween is requested.
                                            _rotatePiece.setRotation(0);
                                            _rotatePiece.SetImage(_texblocks);
                                            _rotatePiece.SetImagename(virtualMatrix[i, j]);
                                            // The scale is 3 * 0.25 = 0.75 of _blockScale. With
                                            // _blockScale 1.2 the sprite is drawn at 0.9.
                                            _rotatePiece.setScale(_blockScale * 3f * 0.25f, _blockScale * 3f * 0.25f);
                                            // The sprite is centred on the cell. With leftGap 20,
                                            // imageWidth 80 and j = 2, x = 20 + 160 + 40 = 220.
                                            _rotatePiece.setPosition(leftGap + (j) * imageWidth + imageWidth / 2, upperGap + (i) * imageHeight + imageHeight / 2);

                                            // The cell is marked "None", the same empty marker the
                                            // drag checks test for, so only the rotating sprite
                                            // shows this piece during the animation.
                                            virtualMatrix[i, j] = "None";

                                            // Requests a tween of _rotatePiece toward 90 degrees,
                                            // converted to radians. isRotatePiece then stays true
                                            // and blocks further board taps.
                                            screenManager.UpdateTween(_rotatePiece, 4, 0.25f, MathHelper.ToRadians(90), false);
                                            isRotatePiece = true;

                                            if (_listOfHelp.Count > 0)
                                            {
                                                // The finished help step is dropped, and the next
                                                // step, if any, has Update called so it becomes the
                                                // active hint.
                                                _listOfHelp.RemoveAt(0);
                                                if (_listOfHelp.Count > 0)
                                                    _listOfHelp[0].Update();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without help, any rotatable cell that is tapped goes
                                        // through the same steps as the help branch above.
                                        _listOfStates.Add(new SaveState(i, j));
                                        AudioManager.PlayEffect("rotate");
                                        canDetectTouch = false;
                                        currentRotation = _rotationValueMatrix[i, j];

                                        _rotatePiece.setRotation(0);
                                        _rotatePiece.SetImage(_texblocks);
                                        _rotatePiece.SetImagename(virtualMatrix[i, j]);
                                        _rotatePiece.setScale(_blockScale * 3f * 0.25f, _blockScale * 3f * 0.25f);
                                        _rotatePiece.setPosition(leftGap + (j) * imageWidth + imageWidth / 2, upperGap + (i) * imageHeight + imageHeight / 2);

                                        virtualMatrix[i, j] = "None";

                                        screenManager.UpdateTween(_rotatePiece, 4, 0.25f, MathHelper.ToRadians(90), false);
                                        isRotatePiece = true;

                                    }
                                }
                            }
                        }
                    }


                }
                else if (gesture.GestureType == GestureType.HorizontalDrag && canDetectTouch)
                {
                    // Horizontal drags are ignored outside the board and while a move from an
                    // earlier drag is still staged (isPreviousMouseClick).
                    if (!screenManager.checkPoints(BoardRectangle) || isPreviousMouseClick)
                        continue;

                    // A positive X delta means a rightward drag, so the target is the cell one
                    // column to the right.
                    if (gesture.Delta.X > 0)
                    {
                        // GetRowCols gives the cell under the touch. Its result is the source
                        // cell, and the target is derived from it.
                        GetRowCols(out previousRow, out previousCol);

                        currentRow = previousRow;
                        currentCol = previousCol + 1;

                        // Only the source cell is range-checked here. The target column is checked
                        // inside each condition before virtualMatrix is indexed, and &&
                        // short-circuits that access when it is out of range.
                        if (previousRow < 0 || previousRow >= rows || previousCol < 0 || previousCol >= cols)
                            continue;

                        int elementNo = -1;
                        // The source is either a loose gem (CheckGem) or a plate with stacked
                        // elements. When it is a plate, clickedGem takes the plate's top element
                        // name instead of virtualMatrix.
                        if (CheckGem(previousRow, previousCol))
                        {
                            //wt we have to basically do here is get the gem and treat it as a block 
                            if (currentCol < cols && virtualMatrix[currentRow, currentCol] == "None")
                            {
                                // With help queued, the move is staged only when help is being
                                // drawn and the drag matches the first help step's swap-from and
                                // target cells exactly.
                                if (_listOfHelp.Count > 0)
                                {
                                    if (_DrawHelp && previousRow == _listOfHelp[0]._swapBlockRow && previousCol == _listOfHelp[0]._swapBlockCol && currentRow == _listOfHelp[0]._row && currentCol == _listOfHelp[0]._col)
                                    {
                                        // replaceGem carries the target cell's current name, which
                                        // is "None" here. clickedGem carries the source gem, both
                                        // placed at their cells' top-left pixel positions.
                                        replaceGem = new Gems(Vector2(leftGap + (currentCol) * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                                        clickedGem = new Gems(Vector2(leftGap + (previousCol) * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, virtualMatrix[previousRow, previousCol], 100, false, false, false, 0, false);
                                        // Setting both flags stages the move. The code after the
                                        // loop then calls FindTarget, and isPreviousMouseClick
                                        // blocks further horizontal drags in the meantime.
                                        isPreviousMouseClick = true;
                                        isCurrentMouseClick = true;

                                    }
                                }
                                else
                                {
                                    replaceGem = new Gems(Vector2(leftGap + (currentCol) * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                                    clickedGem = new Gems(Vector2(leftGap + (previousCol) * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, virtualMatrix[previousRow, previousCol], 100, false, false, false, 0, false);
                                    isPreviousMouseClick = true;
                                    isCurrentMouseClick = true;
                                }
                                // Once the target is empty, gesture reading ends for this call,
                                // even when a help mismatch meant nothing was staged.
                                break;
                            }
                        }
                        else if (isPlateWithElement(previousRow, previousCol, out elementNo))
                        {
                            //wt we have to basically do here is get the gem and treat it as a block 
                            if (currentCol < cols && virtualMatrix[currentRow, currentCol] == "None")
                            {
                                // Same help gating as for a gem: a plate move counts only when it
                                // matches the first help step.
                                if (_listOfHelp.Count > 0)
                                {
                                    if (_DrawHelp && previousRow == _listOfHelp[0]._swapBlockRow && previousCol == _listOfHelp[0]._swapBlockCol && currentRow == _listOfHelp[0]._row && currentCol == _listOfHelp[0]._col)
                                    {
                                        replaceGem = new Gems(Vector2(leftGap + (currentCol) * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                                        // clickedGem takes the plate's top element name from
                                        // GetTopElement, so the element, not the plate, is what
                                        // moves.
                                        clickedGem = new Gems(Vector2(leftGap + (previousCol) * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, _listOfPlates[elementNo].GetTopElement(), 100, false, false, false, 0, false);
                                        isPreviousMouseClick = true;
                                        isCurrentMouseClick = true;
                                    }
                                }
                                else
                                {
                                    replaceGem = new Gems(Vector2(leftGap + (currentCol) * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                                    clickedGem = new Gems(Vector2(leftGap + (previousCol) * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, _listOfPlates[elementNo].GetTopElement(), 100, false, false, false, 0, false);
                                    isPreviousMouseClick = true;
                                    isCurrentMouseClick = true;
                                }
                                // Ends gesture reading for this call, as in the gem branch.
                                break;
                            }
                        }
                    }
                    else if (gesture.Delta.X < 0)
                    {
                        // A negative X delta is a leftward drag, so the target is one column to
                        // the left and must pass currentCol >= 0.
                        GetRowCols(out previousRow, out previousCol);

                        currentRow = previousRow;
                        currentCol = previousCol - 1;

                        if (previousRow < 0 || previousRow >= rows || previousCol < 0 || previousCol >= cols)
                            continue;
                        int elementNo = -1;

                        // Mirrors the rightward case, with the lower-bound target check and the
                        // same help gating.
                        if (CheckGem(previousRow, previousCol))
                        {
                            //wt we have to basically do here is get the gem and treat it as a block 
                            if (currentCol >= 0 && virtualMatrix[currentRow, currentCol] == "None")
                            {
                                if (_listOfHelp.Count > 0)
                                {
                                    if (_DrawHelp && previousRow == _listOfHelp[0]._swapBlockRow && previousCol == _listOfHelp[0]._swapBlockCol && currentRow == _listOfHelp[0]._row && currentCol == _listOfHelp[0]._col)
                                    {
                                        replaceGem = new Gems(Vector2(leftGap + (currentCol) * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                                        clickedGem = new Gems(Vector2(leftGap + (previousCol) * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, virtualMatrix[previousRow, previousCol], 100, false, false, false, 0, false);
                                        isPreviousMouseClick = true;
                                        isCurrentMouseClick = true;
                                    }
                                }
                                else
                                {
                                    replaceGem = new Gems(Vector2(leftGap + (currentCol) * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                                    clickedGem = new Gems(Vector2(leftGap + (previousCol) * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, virtualMatrix[previousRow, previousCol], 100, false, false, false, 0, false);
                                    isPreviousMouseClick = true;
                                    isCurrentMouseClick = true;
                                }
                                // Ends gesture reading for this call once an empty left neighbour
                                // was found.
                                break;
                            }
                        }
                        else if (isPlateWithElement(previousRow, previousCol, out elementNo))
                        {
                            //wt we have to basically do here is get the gem and treat it as a block 
                            if (currentCol >= 0 && virtualMatrix[currentRow, currentCol] == "None")
                            {

                                if (_listOfHelp.Count > 0)
                                {
                                    if (_DrawHelp && previousRow == _listOfHelp[0]._swapBlockRow && previousCol == _listOfHelp[0]._swapBlockCol && currentRow == _listOfHelp[0]._row && currentCol == _listOfHelp[0]._col)
                                    {
                                        replaceGem = new Gems(Vector2(leftGap + (currentCol) * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                                        clickedGem = new Gems(Vector2(leftGap + (previousCol) * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, _listOfPlates[elementNo].GetTopElement(), 100, false, false, false, 0, false);
                                        isPreviousMouseClick = true;
                                        isCurrentMouseClick = true;

                                    }

                                }
                                else
                                {
                                    replaceGem = new Gems(Vector2(leftGap + (currentCol) * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                                    // Again the plate's top element, not virtualMatrix, names the
                                    // piece being moved.
                                    clickedGem = new Gems(Vector2(leftGap + (previousCol) * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, _listOfPlates[elementNo].GetTopElement(), 100, false, false, false, 0, false);
                                    isPreviousMouseClick = true;
                                    isCurrentMouseClick = true;
                                }
                                break;
                            }
                        }
                    }
                }
                else if (gesture.GestureType == GestureType.VerticalDrag && canDetectTouch)
                {
                    // Vertical drags are ignored unless the touch lies on the board.
                    if (!screenManager.checkPoints(BoardRectangle))
                        continue;

                    // Screen Y grows downward, so a positive Y delta targets the row below. That
                    // row must pass currentRow < rows before it is indexed.
                    if (gesture.Delta.Y > 0)
                    {
                        GetRowCols(out previousRow, out previousCol);

                        currentRow = previousRow + 1;
                        currentCol = previousCol;

                        if (previousRow < 0 || previousRow >= rows || previousCol < 0 || previousCol >= cols)
                            continue;
                        int elementNo = -1;

                        // Same gem-or-plate choice as the horizontal drags, with the target one
                        // row down.
                        if (CheckGem(previousRow, previousCol))
                        {
                            //wt we have to basically do here is get the gem and treat it as a block 
                            if (currentRow < rows && virtualMatrix[currentRow, currentCol] == "None")
                            {
                                if (_listOfHelp.Count > 0)
                                {
                                    if (_DrawHelp && previousRow == _listOfHelp[0]._swapBlockRow && previousCol == _listOfHelp[0]._swapBlockCol && currentRow == _listOfHelp[0]._row && currentCol == _listOfHelp[0]._col)
                                    {
                                        replaceGem = new Gems(Vector2(leftGap + (currentCol) * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                                        clickedGem = new Gems(Vector2(leftGap + (previousCol) * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, virtualMatrix[previousRow, previousCol], 100, false, false, false, 0, false);
                                        isPreviousMouseClick = true;
                                        isCurrentMouseClick = true;
                                    }
                                }
                                else
                                {
                                    replaceGem = new Gems(Vector2(leftGap + (currentCol) * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                                    clickedGem = new Gems(Vector2(leftGap + (previousCol) * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, virtualMatrix[previousRow, previousCol], 100, false, false, false, 0, false);
                                    isPreviousMouseClick = true;
                                    isCurrentMouseClick = true;
                                }
                                break;
                            }
                        }
                        else if (isPlateWithElement(previousRow, previousCol, out elementNo))
                        {
                            //wt we have to basically do here is get the gem and treat it as a block 
                            if (currentRow < rows && virtualMatrix[currentRow, currentCol] == "None" && currentRow < rows && virtualMatrix[currentRow, currentCol] == "None")
                            {
                                if (_listOfHelp.Count > 0)
                                {
                                    if (_DrawHelp && previousRow == _listOfHelp[0]._swapBlockRow && previousCol == _listOfHelp[0]._swapBlockCol && currentRow == _listOfHelp[0]._row && currentCol == _listOfHelp[0]._col)
                                    {
                                        replaceGem = new Gems(Vector2(leftGap + (currentCol) * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                                        // The plate's top element name becomes clickedGem's image,
                                        // as in the horizontal plate moves.
                                        clickedGem = new Gems(Vector2(leftGap + (previousCol) * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, _listOfPlates[elementNo].GetTopElement(), 100, false, false, false, 0, false);
                                        isPreviousMouseClick = true;
                                        isCurrentMouseClick = true;
                                    }
                                }
                                else
                                {
                                    replaceGem = new Gems(Vector2(leftGap + (currentCol) * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                                    clickedGem = new Gems(Vector2(leftGap + (previousCol) * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, _listOfPlates[elementNo].GetTopElement(), 100, false, false, false, 0, false);
                                    isPreviousMouseClick = true;
                                    isCurrentMouseClick = true;
                                }
                                break;
                            }
                        }
                    }
                    else if (gesture.Delta.Y < 0)
                    {
                        // A negative Y delta drags upward, so the target row is previousRow - 1
                        // and is checked with currentRow >= 0.
                        GetRowCols(out previousRow, out previousCol);

                        currentRow = previousRow - 1;
                        currentCol = previousCol;

                        if (previousRow < 0 || previousRow >= rows || previousCol < 0 || previousCol >= cols)
                            continue;

                        int elementNo = -1;

                        // Same gem-or-plate handling, with the target one row up.
                        if (CheckGem(previousRow, previousCol))
                        {
                            //wt we have to basically do here is get the gem and treat it as a block 
                            if (currentRow >= 0 && virtualMatrix[currentRow, currentCol] == "None")
                            {
                                if (_listOfHelp.Count > 0)
                                {
                                    if (_DrawHelp && previousRow == _listOfHelp[0]._swapBlockRow && previousCol == _listOfHelp[0]._swapBlockCol && currentRow == _listOfHelp[0]._row && currentCol == _listOfHelp[0]._col)
                                    {
                                        replaceGem = new Gems(Vector2(leftGap + (currentCol) * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                                        clickedGem = new Gems(Vector2(leftGap + (previousCol) * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, virtualMatrix[previousRow, previousCol], 100, false, false, false, 0, false);
                                        isPreviousMouseClick = true;
                                        isCurrentMouseClick = true;
                                    }
                                }
                                else
                                {
                                    replaceGem = new Gems(Vector2(leftGap + (currentCol) * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                                    clickedGem = new Gems(Vector2(leftGap + (previousCol) * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, virtualMatrix[previousRow, previousCol], 100, false, false, false, 0, false);
                                    isPreviousMouseClick = true;
                                    isCurrentMouseClick = true;
                                }
                                break;
                            }
                        }
                        else if (isPlateWithElement(previousRow, previousCol, out elementNo))
                        {
                            //wt we have to basically do here is get the gem and treat it as a block 
                            if (currentRow >= 0 && virtualMatrix[currentRow, currentCol] == "None")
                            {
                                if (_listOfHelp.Count > 0)
                                {
                                    if (_DrawHelp && previousRow == _listOfHelp[0]._swapBlockRow && previousCol == _listOfHelp[0]._swapBlockCol && currentRow == _listOfHelp[0]._row && currentCol == _listOfHelp[0]._col)
                                    {
                                        replaceGem = new Gems(Vector2(leftGap + (currentCol) * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                                        clickedGem = new Gems(Vector2(leftGap + (previousCol) * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, _listOfPlates[elementNo].GetTopElement(), 100, false, false, false, 0, false);

                                        isPreviousMouseClick = true;
                                        isCurrentMouseClick = true;
                                    }
                                }
                                else
                                {
                                    replaceGem = new Gems(Vector2(leftGap + (currentCol) * imageWidth, upperGap + (currentRow) * imageHeight), currentRow, currentCol, virtualMatrix[currentRow, currentCol], 100, false, false, false, 0, false);
                                    clickedGem = new Gems(Vector2(leftGap + (previousCol) * imageWidth, upperGap + (previousRow) * imageHeight), previousRow, previousCol, _listOfPlates[elementNo].GetTopElement(), 100, false, false, false, 0, false);

                                    isPreviousMouseClick = true;
                                    isCurrentMouseClick = true;
                                }
                                break;
                            }
                        }
                    }
                }
            }

            // A staged move is resolved once, after the loop, by FindTarget, and then both flags
            // are cleared. If isTargetFound is already true, the flags stay set, so horizontal
            // drags remain blocked until a later call clears them.
            if (isCurrentMouseClick && !isTargetFound)
            {
                FindTarget();
                isPreviousMouseClick = false;
                isCurrentMouseClick = false;
            }
        }

        /// <summary>
        /// Builds an Android confirmation dialog for the 50-coin skip. The title shows TotalCoins
        /// as it is when the dialog is built.
        /// </summary>
        void ShowSkipConfirmDialog()
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(Activity1._instance);
            alert.SetTitle("Skip Level?           Available Coins :" + MainPage.TotalCoins);
            alert.SetMessage("Please confirm to skip this level for 50 coins.");
            // Yes runs on the UI thread, so the skip itself is left to the game loop's Update.
            alert.SetPositiveButton("Yes", (senderAlert, args) =>
            {
                isSkipConfirmed = true;
            });
            // With cancelling by back or outside touch disabled, only Yes or No closes the dialog.
            alert.SetCancelable(false);
            alert.SetNegativeButton("No", (senderAlert, args) =>
            {
                // No only calls Do_Full_Screen. Coins and the level are left unchanged.
                screenManager.Do_Full_Screen();
            });

            // The screen manager's activity serves as the cancel listener. Show runs through
            // RunOnUiThread because Android dialogs must be shown on the UI thread, not the game
            // thread.
            alert.SetOnCancelListener(screenManager.activity);
            screenManager.activity.RunOnUiThread(() =>
            {
                alert.Show();
            });
        }

        /// <summary>
        /// Completes the level with full marks and pays for it. Stars and level progress are stored
        /// before the coins are deducted and the coin display is refreshed.
        /// </summary>
        void ConfirmSkip()
        {
            // The skipped level is recorded with 3 stars, and moves is set to the level's full
            // turn budget.
            starCount = 3;
            moves = totalTurns;
            MainPage.storeStarAndLevelScore(modeString, actual_level, starCount);
            // Progress for the current mode is advanced and saved through storeLevelAndTotalScore
            // right after.
            MainPage.LevelNumber[modeNumber]++;
            MainPage.storeLevelAndTotalScore(modeString, modeNumber);
            MainPage.TotalCoins -= 50;
            // The shown coin count is refreshed from the new TotalCoins, which is 50 lower.
            MainPage.Instance.UpdateInfo(2, "" + MainPage.TotalCoins);

            // Every 60th level leads to the castle screen instead of the next level. Level 60 goes
            // to CastleScreen, while level 59 becomes 60 and is set up again through ReInitialize.
            if (actual_level % 60 == 0)
            {
                screenManager.setCurrentScreen(CastleScreen.Instance, false);
            }
            else
            {
                actual_level++;
                ReInitialize();
            }

            // Full screen is restored on both paths once the dialog is gone.
            screenManager.Do_Full_Screen();
        }

        /// <summary>
        /// Linear scan over _listOfPlates. It returns the index of the first plate at (i, j) that
        /// holds at least one overlapped element. When none matches, elementNo is -1 and the result
        /// is false, so callers must check the result before indexing.
        /// </summary>
        bool isPlateWithElement(int i, int j, out int elementNo)
        {
            for (int k = 0; k < _listOfPlates.Count; ++k)
            {
                if (_listOfPlates[k].row == i && _listOfPlates[k].col == j && _listOfPlates[k].overLapped_count() > 0)
                {
                    elementNo = k;
                    return true;
                }
            }

            elementNo = -1;
            return false;
        }

        /// <summary>
        /// Unlike isPlateWithElement, this reports any plate at (i, j), including empty ones.
        /// </summary>
        bool isPlate(int i, int j)
        {
            for (int k = 0; k < _listOfPlates.Count; ++k)
            {
                if (_listOfPlates[k].row == i && _listOfPlates[k].col == j)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Starts the ball run: it plays the fall and rolling sounds and places the ball, then
        /// hands over to UpdateVariablesAccordingToPieces.
        /// </summary>
        void StartPath()
        {
            AudioManager.PlaySound("wood_fall");
            // The ball starts at the centre of the start cell, shifted by start_Extra. With
            // leftGap 20, imageWidth 80 and _startCol 1, x = 20 + 80 + 40 = 120 before the offset.
            _ballPosition = Vector2(leftGap + _startCol * imageWidth + imageWidth / 2, upperGap + _startRow * imageHeight + imageHeight / 2) + start_Extra;

            AudioManager.PlaySound("rolling");
            // _currentCount must be a valid index into _listOfBlocks. Its block's row and column
            // choose the first piece the ball follows.
            UpdateVariablesAccordingToPieces(_listOfBlocks[_currentCount].row, _listOfBlocks[_currentCount].col);
        }

    }
}
