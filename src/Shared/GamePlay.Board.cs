/*
 * Runs one level of the puzzle. ReInitialize reads a level line of the mode's file into
 * virtualMatrix and the per-cell star, rotation and plate data, lays out the board and makes the
 * tiles pop in. Each frame, Update takes touches or editor taps, lands a slid tile or ends a
 * rotation, moves the ball and opens the summary after a short delay. Each board change calls
 * TracePath, which rebuilds _listOfBlocks from the start tile; the ball walks those blocks segment
 * by segment. SetMode must run before ReInitialize, so that modeString and valid_levels match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using SpriteReader;

namespace Shared
{
    /// <summary>
    /// The board of one level: its fields, loading, Update, the slide of a tile, the path trace
    /// from the start tile, the rolling ball, undo and the drawing helpers the other parts call.
    /// </summary>
    sealed partial class GamePlay : GameScreen
    {
        #region Fields
        /// <summary>
        /// This backing field is filled on the first use of Instance.
        /// </summary>
        private static GamePlay gamePlay;

        /// <summary>
        /// Holds each cell's tile name, row first, and "None" marks an empty cell. ReInitialize
        /// replaces it with a matrix sized to the level's grid.
        /// </summary>
        public static string[,] virtualMatrix = new string[8, 8];
        /// <summary>
        /// Shared layout of the current board in virtual-screen units. rows and cols are read only
        /// after LevelMatrix.Level runs, and the square cell size and the gaps are set in
        /// ReInitialize.
        /// </summary>
        public static int rows, cols, leftGap, upperGap, imageWidth, imageHeight;
        /// <summary>The level being played in the current mode, from 1.</summary>
        public static int actual_level = 1;
        /// <summary>Levels completed since the game started; the interstitial counts them.</summary>
        public static int levelNumber;
        public static bool isGameSummaryPage, isTimerMode;
        public static Random ran = new Random();

        /// <summary>
        /// Each index is the position in LoadImage's file list; slots with no file name stay null.
        /// </summary>
        public Texture2D[] _assets = new Texture2D[25];
        public Dictionary<string, SpriteFrame> _sprites = new Dictionary<string, SpriteFrame>();
        public Texture2D _texblocks;
        public float _blockScale;
        public Color _fontColor = new Color(110, 52, 8);
        /// <summary>
        /// moves counts slides and rotations, and an undo takes one back. totalTurns is the move
        /// count for three stars, read from the level line.
        /// </summary>
        public int moves, totalTurns, _bestMoves, _score, starCount, modeNumber;
        public string modeString = "Classic";
        /// <summary>The line number in the mode's level file of each level, level 1 first.</summary>
        public List<int> valid_levels = new List<int>();
        public TweenObject _tweenObject = new TweenObject();
        public List<BurstAnimation> bursts = new List<BurstAnimation>();
        public List<ProjectileMotion> listOfProjectileStone = new List<ProjectileMotion>();
        public List<Plate> _listOfPlates = new List<Plate>();
        /// <summary>
        /// These per-cell arrays are resized to the board in ReInitialize. LandTile swaps their
        /// cells along with the tile, so a marker or star travels with its tile.
        /// </summary>
        public bool[,] _rotationMatrix = new bool[8, 8], _starMatrix = new bool[8, 8];
        /// <summary>The angle of each cell's rotation marker, in degrees.</summary>
        public float[,] _rotationValueMatrix = new float[8, 8];
        /// <summary>Where a star sits on each kind of tile, from the tile's centre: on the ball's way.</summary>
        public Dictionary<string, Vector2> _listOfStarPositions = new Dictionary<string, Vector2>();
        /// <summary>
        /// TracePath and ReInitialize read the start cell. In Moving mode, NextSegment checks it
        /// against the board bounds to tell whether the ball left the board.
        /// </summary>
        public int _startRow, _startCol, _endRow, _endCol, lowerRow;
        public AudioEffect _coin_sound, _star_sound;

        internal List<Block> _listOfBlocks = new List<Block>();
        /// <summary>
        /// This is the undo stack: LandTile pushes one SaveState per slide and StepBack pops the
        /// last one.
        /// </summary>
        private List<SaveState> _listOfStates = new List<SaveState>();
        /// <summary>
        /// The tutorial hints, in order. FindTarget drops the first hint when a slide is made and
        /// calls Update on the next.
        /// </summary>
        private List<Help> _listOfHelp = new List<Help>();
        /// <summary>
        /// These are the tiles popping in at level start. While the list is not empty, DrawGems
        /// draws nothing and Update waits for every tile to reach full scale.
        /// </summary>
        private List<TweenTexture2D> _listOfInitials = new List<TweenTexture2D>();
        internal bool isPathComplete, canDetectTouch;
        private bool isTargetFound, isPreviousMouseClick, isCurrentMouseClick, isWaitingForLift;
        /// <summary>
        /// Update reads and clears this once per frame, then runs ConfirmSkip on the game loop.
        /// volatile makes each read see the latest write from any thread.
        /// </summary>
        private volatile bool isSkipConfirmed;
        private bool isRotatePiece, isMoving, islevelComplete, islevelFailed, isUpdatePath, islinearPath;
        private bool _DrawHelp, can_skip_level, isRotationTouchEnable;
        private bool isAlreadyVisitPortal, isAlreadyVisitVioletPortal, isAlreadyVisitGreenPortal;
        /// <summary>
        /// FindPortals sets the two cells of each portal colour in row-major order.
        /// </summary>
        private Point PortalYellow1, PortalYellow2, PortalViolet1, PortalViolet2, PortalGreen1, PortalGreen2;
        private int previousRow, previousCol, currentRow, currentCol;
        private Gems replaceGem, clickedGem;
        private TweenTexture2D _rotatePiece, _slidingTile;
        private float currentRotation;

        // The ball: where it is, where its straight segment ends, or the pivot and angles of its arc.
        private Vector2 _ballPosition, _ballFinalPosition, _ballCenter;
        /// <summary>
        /// The ball's start is the start cell's centre plus start_Extra.
        /// </summary>
        private Vector2 start_Extra = Vector2.Zero, end_Extra = Vector2.Zero;
        /// <summary>
        /// _ballRotation moves toward maxRotation, in radians, on a curved tile. _ballSpin only
        /// turns the drawn sprite.
        /// </summary>
        private float _ballRotation, maxRotation, _ballSpin;
        /// <summary>
        /// _ballSpeed multiplies the 4-unit step taken each frame. _currentCount is the ball's
        /// index in _listOfBlocks, or -1 before Moving mode's first tile. When _fastButtonFrame is
        /// 20, the fast button is drawn lit.
        /// </summary>
        private int direction, _currentCount, _ballSpeed = 1, _fastButtonFrame = 19, _lastRow, _lastCol;
        /// <summary>
        /// lastIndex keeps the name of the tile the ball just finished; an "End" prefix completes
        /// the level.
        /// </summary>
        private string _ballLastDirection = "", lastIndex = "";
        /// <summary>Frames left before the ball starts or the summary opens.</summary>
        private int timer, summaryDelay;

        /// <summary>
        /// The coin animation is advanced on every frame at the top of Update.
        /// </summary>
        private Xml_Animation _coin;
        private Vector2 _coin_position = new Vector2(30, 40);
        private float coin_scale = 0.6f;

        // The level editor, a developer's tool that LEVEL_EDITOR=1 turns on: taps on a level go to
        // LevelMakeTouch. Its palette is in the order LevelMakeTouch counts the palette cells.
        public static bool isLevelEditor = Environment.GetEnvironmentVariable("LEVEL_EDITOR") == "1";
        /// <summary>
        /// This is the index into _blocks of the chosen palette cell, or -1 for none; DrawEditor
        /// highlights it in yellow.
        /// </summary>
        private int selectedColor = -1;
        /// <summary>
        /// There are 32 names, drawn as 4 rows of 8. SetStarPositions also gives each of these
        /// names a star offset, zero unless it is a curve.
        /// </summary>
        private static readonly string[] _blocks =
        {
            "None", "StartCD", "StartCL", "StartCR", "StartCU", "EndCD", "EndCL", "EndCR",
            "EndCU", "FixedH", "FixedV", "FixedLD", "FixedDR", "FixedLU", "FixedUR", "FixedCross",
            "FixedLDUR", "FixedLUDR", "MovableH", "MovableV", "MovableLD", "MovableDR", "MovableLU", "MovableUR",
            "MovableCross", "MovableLDUR", "MovableLUDR", "PortalYellowLeft", "PortalYellowRight", "PortalVioletLeft", "PortalVioletRight", "PortalGreenLeft"
        };
        #endregion

        private GamePlay()
        {
            isTopAddAvailable = false;
            isBottomAddAvailable = false;
            // These are the gesture kinds the screen asks for: taps for the buttons, and both drag
            // directions for slides.
            myGestureType = GestureType.Tap | GestureType.HorizontalDrag | GestureType.VerticalDrag;
        }

        public static GamePlay Instance
        {
            get
            {
                if (gamePlay == null)
                    gamePlay = new GamePlay();
                return gamePlay;
            }
        }

        #region Loading
        /// <summary>
        /// Loads every texture the screens draw, from the asset folder; run by the splash screen's
        /// worker thread, it raises the splash progress to 100 when all is loaded.
        /// </summary>
        public void LoadImage()
        {
            // Positions here are the _assets indices other code uses, such as 4 for the rotate
            // marker, 5 for the balls, 6 for the background and 21 for the button.
            string[] files =
            {
                "digits", null, null, "board", "rotate", "balls", "background", "banner", "coin", null,
                "complete", "coinbox", "images", "gift", "skip", "record", "dot", "star", "dot_on", "highlight",
                "ballbutton", "button", "panel", "cancel", "confirm"
            };
            for (int i = 0; i < files.Length; i++)
            {
                if (files[i] != null)
                    _assets[i] = screenManager.LoadImageFromAssetFolder("images/" + files[i] + ".png");
            }
            _texblocks = screenManager.LoadImageFromAssetFolder("images/blocks.png");
            MainPage.Instance._images = screenManager.LoadImageFromAssetFolder("images/buttons.png");
            LevelPage.Instance._levelPage = screenManager.LoadImageFromAssetFolder("images/levelpage.png");

            _coin_sound = new AudioEffect("coin", 3);
            _star_sound = new AudioEffect("complete_star_", 3);
            // The progress value is set last, after every texture and sound, so the splash only
            // sees 100 once loading is done.
            SplashScreen.progressvalue = 100;
        }

        /// <summary>Chooses the mode and reads which lines of its level file hold levels.</summary>
        public void SetMode(int mode)
        {
            modeNumber = mode;
            modeString = MainPage.modes[mode];
            // The list is cleared first, so switching modes never mixes two level lists.
            valid_levels.Clear();
            int lineNumber = 0;
            foreach (string line in ReadLevelFile())
            {
                lineNumber++;
                // Only lines holding a '~' are levels. lineNumber starts at 1, so a file with one
                // header line and then two level lines gives [2, 3].
                if (line.Contains("~"))
                    valid_levels.Add(lineNumber);
            }
        }

        private List<string> ReadLevelFile()
        {
            var lines = new List<string>();
            // The path is the asset folder plus the mode name, e.g. "Classic.txt". The whole file
            // is read again each time a level loads.
            using (Stream stream = TitleContainer.OpenStream(screenManager.xml_folder + modeString + ".txt"))
            using (var reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                    lines.Add(line);
            }
            return lines;
        }

        public override void LoadContent()
        {
            _coin = new Xml_Animation("coin");
            // One copy is reused for every rotation animation; ReInitialize stops its tweens
            // before loading a level.
            _rotatePiece = new TweenTexture2D(_texblocks, Vector2.Zero, Vector2.One, 0f, Color.White, "");
            base.LoadContent();
        }

        /// <summary>
        /// Loads the current level: line valid_levels[actual_level - 1] of the mode's file, fields
        /// split by '~': the turns that earn three stars, the grid (rows by '#', cells by ','), the
        /// mode's extras (star, rotation or plate cells) and the hinted moves of a tutorial level.
        /// </summary>
        public override void ReInitialize()
        {
            // Past the mode's last level (next, or a skip, on it) the packs are shown again.
            if (actual_level > valid_levels.Count)
            {
                // actual_level is clamped back to the last level, so the index below stays valid
                // the next time a level loads.
                actual_level = valid_levels.Count;
                screenManager.setCurrentScreen(CastleScreen.Instance);
                return;
            }
            // This stops any rotation still tweening from the level before.
            screenManager.tweenManager.killTarget(_rotatePiece);
            // Both -1s turn 1-based values into indices: level 1 reads the line at index
            // valid_levels[0] - 1.
            string[] fields = ReadLevelFile()[valid_levels[actual_level - 1] - 1].Split('~');
            totalTurns = Convert.ToInt32(fields[0]);
            string[] gridRows = fields[1].Split('#');
            // The column count comes from the first row, so every row needs at least that many
            // cells, or reading cells[j] throws.
            string[,] grid = new string[gridRows.Length, gridRows[0].Split(',').Length];
            for (int i = 0; i < grid.GetLength(0); i++)
            {
                string[] cells = gridRows[i].Split(',');
                for (int j = 0; j < grid.GetLength(1); j++)
                    grid[i, j] = cells[j].Trim();
            }
            // The matrix is sized to the parsed grid before LevelMatrix.Level runs with it.
            virtualMatrix = new string[grid.GetLength(0), grid.GetLength(1)];
            LevelMatrix.Level(actual_level, grid);

            _rotationMatrix = new bool[rows, cols];
            _starMatrix = new bool[rows, cols];
            _rotationValueMatrix = new float[rows, cols];
            _listOfPlates.Clear();
            // Field 2 is optional. Its entries are split by '#' and take the form "r,c" or
            // "r,c:tileA|tileB". In Star mode an entry marks a star, in Rotation mode a rotation
            // cell, and in Combine mode a plate with its stacked tiles; other modes ignore the
            // entries.
            if (fields.Length > 2 && fields[2].Length > 0)
            {
                foreach (string entry in fields[2].Split('#'))
                {
                    string[] cellAndTiles = entry.Split(':');
                    string[] cell = cellAndTiles[0].Split(',');
                    int r = Convert.ToInt32(cell[0]), c = Convert.ToInt32(cell[1]);
                    if (modeString == "Star")
                        _starMatrix[r, c] = true;
                    else if (modeString == "Rotation")
                        _rotationMatrix[r, c] = true;
                    else if (modeString == "Combine")
                        _listOfPlates.Add(new Plate(r, c, new List<string>(cellAndTiles[1].Split('|'))));
                }
            }
            FindPortals();

            // Cells are square and sized so the larger side of the grid fits 430 units. A 6x5 grid
            // gives 430 / 6 = 71 per cell, and upperGap = 414 - 6 * 71 / 2 = 201.
            int cell_size = 430 / Math.Max(rows, cols);
            imageWidth = imageHeight = cell_size;
            leftGap = Device_Width / 2 - cols * cell_size / 2;
            upperGap = 414 - rows * cell_size / 2;
            // The tile sprites are scaled by cell / 150, so a 71-unit cell gives about 0.47.
            _blockScale = cell_size / 150f;
            // SetStarPositions must run after imageWidth is set, because its offsets are a
            // fraction of it.
            SetStarPositions();

            moves = 0;
            starCount = 0;
            _score = 0;
            LevelScoreRead();
            // Skipping is offered only on the highest level reached in the mode.
            can_skip_level = actual_level == MainPage.LevelNumber[modeNumber];
            isGameSummaryPage = false;
            isPathComplete = isTargetFound = isPreviousMouseClick = isCurrentMouseClick = isWaitingForLift = false;
            isRotatePiece = isMoving = islevelComplete = islevelFailed = isUpdatePath = false;
            canDetectTouch = false;
            timer = summaryDelay = 0;
            _ballSpeed = 1;
            _fastButtonFrame = 19;
            _currentCount = 0;
            _slidingTile = null;
            _listOfBlocks.Clear();
            _listOfStates.Clear();
            listOfProjectileStone.Clear();
            bursts.Clear();
            _ballPosition = CellCentre(_startRow, _startCol) + start_Extra;

            _listOfHelp.Clear();
            if (fields.Length > 3 && fields[3].Length > 0)
            {
                foreach (string entry in fields[3].Split('#'))
                {
                    string[] n = entry.Split(',');
                    // A hint of two numbers is "r,c", and Help gets (r, c, -1, -1, true). A hint
                    // of four numbers "a,b,c,d" is passed to Help as (c, d, a, b, false).
                    if (n.Length == 2)
                        _listOfHelp.Add(new Help(Convert.ToInt32(n[0]), Convert.ToInt32(n[1]), -1, -1, true));
                    else
                        _listOfHelp.Add(new Help(Convert.ToInt32(n[2]), Convert.ToInt32(n[3]), Convert.ToInt32(n[0]), Convert.ToInt32(n[1]), false));
                }
            }
            _DrawHelp = _listOfHelp.Count > 0;

            // The tiles pop in one after another; the board takes touches once they all stand.
            _listOfInitials.Clear();
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    if (virtualMatrix[i, j] == "None")
                        continue;
                    Vector2 centre = CellCentre(i, j);
                    var tile = new TweenTexture2D(_texblocks, centre, Vector2.Zero, 0f, Color.White, virtualMatrix[i, j]);
                    _listOfInitials.Add(tile);
                    // Each tile grows from scale 0 to _blockScale, delayed by 0.03 for each step
                    // of i + j. The pop sweeps from the top-left, so cell (2,3) waits 0.15.
                    screenManager.UpdateBlock(tile, new Vector2(_blockScale, _blockScale), "H", (i + j) * 0.03f);
                }
            }
            // The path is traced right away, so its shading is ready once the tiles stand.
            TracePath();

            // Each level load asks for an interstitial and lets a reward video load.
            screenManager.requestInterstitial = true;
            screenManager.can_load_reward_video = true;
            AudioManager.PlaySound("levelstart");
            base.ReInitialize();
        }

        private void LevelScoreRead()
        {
            DBHelper.LevelScore saved = MainPage.GetLevelScore(modeString, actual_level);
            // A level never completed gives 0, the same value StoreLevelScore treats as no best
            // yet.
            _bestMoves = saved == null ? 0 : saved.BestMoves;
        }

        /// <summary>The first cell of a portal colour is its portal 1, the second its portal 2.</summary>
        private void FindPortals()
        {
            // Each colour counts its cells in row-major order, and any further cell of a colour
            // overwrites portal 2.
            int yellow = 0, violet = 0, green = 0;
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    string name = virtualMatrix[i, j];
                    if (name.StartsWith("PortalYellow"))
                    {
                        if (yellow++ == 0) PortalYellow1 = new Point(i, j); else PortalYellow2 = new Point(i, j);
                    }
                    else if (name.StartsWith("PortalViolet"))
                    {
                        if (violet++ == 0) PortalViolet1 = new Point(i, j); else PortalViolet2 = new Point(i, j);
                    }
                    else if (name.StartsWith("PortalGreen"))
                    {
                        if (green++ == 0) PortalGreen1 = new Point(i, j); else PortalGreen2 = new Point(i, j);
                    }
                }
            }
        }

        private void SetStarPositions()
        {
            // A curved tile's star sits 15% of a cell toward the corner between its two openings,
            // so a 71-unit cell gives d = 10.65. All other tiles keep it at the centre.
            float d = imageWidth * 0.15f;
            _listOfStarPositions.Clear();
            foreach (string name in _blocks)
                _listOfStarPositions[name] = Vector2.Zero;
            foreach (string kind in new[] { "Fixed", "Movable" })
            {
                _listOfStarPositions[kind + "LD"] = new Vector2(-d, d);
                _listOfStarPositions[kind + "DR"] = new Vector2(d, d);
                _listOfStarPositions[kind + "LU"] = new Vector2(-d, -d);
                _listOfStarPositions[kind + "UR"] = new Vector2(d, -d);
            }
        }

        /// <summary>Timer mode has no clock of its own here: its retry starts the level's wait again.</summary>
        public void TimerModeReinitialize()
        {
            timer = 0;
        }
        #endregion

        #region Board rules
        private static Vector2 CellCentre(int row, int col)
        {
            // This is integer arithmetic: a 71-unit cell has a half of 35, so with gaps of 63 and
            // 201, cell (0,0) centres at (98, 236).
            return new Vector2(leftGap + col * imageWidth + imageWidth / 2, upperGap + row * imageHeight + imageHeight / 2);
        }

        private Rectangle BoardRectangle
        {
            get { return new Rectangle(leftGap, upperGap, cols * imageWidth, rows * imageHeight); }
        }

        /// <summary>The cell under the current gesture; outside the board it is off the grid.</summary>
        private void GetRowCols(out int row, out int col)
        {
            Vector2 point = screenManager.getScaledPosition();
            // Floor is used rather than a cast, so a point just left of or above the board gives
            // -1 instead of 0. Callers must check the range before indexing.
            row = (int)Math.Floor((point.Y - upperGap) / imageHeight);
            col = (int)Math.Floor((point.X - leftGap) / imageWidth);
        }

        /// <summary>A movable tile the player may slide; in Moving mode not the one the ball is on.</summary>
        private bool CheckGem(int row, int col)
        {
            // Only names starting with "Movable" pass the test.
            if (!virtualMatrix[row, col].StartsWith("Movable"))
                return false;
            // In Moving mode, _lastRow/_lastCol is the cell the ball is rolling on, and that tile
            // stays in place.
            return !(isMoving && row == _lastRow && col == _lastCol);
        }

        private bool inBlocklist(int row, int col)
        {
            return _listOfBlocks.Exists(b => b.row == row && b.col == col);
        }

        /// <summary>Goes on with the trace into the neighbouring cell the direction points at.</summary>
        private void CheckForSingle(string direction, int row, int col)
        {
            switch (direction)
            {
                case "R": CheckForSingleBlock(row, col + 1, "R"); break;
                case "L": CheckForSingleBlock(row, col - 1, "L"); break;
                case "U": CheckForSingleBlock(row - 1, col, "U"); break;
                case "D": CheckForSingleBlock(row + 1, col, "D"); break;
            }
        }

        /// <summary>Traces the path from the start tile; isPathComplete tells whether it reaches the end.</summary>
        public void TracePath()
        {
            // The path list is rebuilt from scratch and the portal-visit flags are reset, so a
            // trace carries nothing over from the one before.
            _listOfBlocks.Clear();
            isPathComplete = false;
            isAlreadyVisitPortal = isAlreadyVisitVioletPortal = isAlreadyVisitGreenPortal = false;
            _listOfBlocks.Add(new Block(_startRow, _startCol));
            // Start names are "StartC" plus a direction letter, so "StartCR" sends the trace right
            // into (row, col + 1).
            CheckForSingle(virtualMatrix[_startRow, _startCol].Substring(6, 1), _startRow, _startCol);
        }

        /// <summary>
        /// The drag chose a slide: the tile leaves clickedGem's cell for replaceGem's empty cell,
        /// gliding there before the board changes.
        /// </summary>
        private void FindTarget()
        {
            isTargetFound = true;
            canDetectTouch = false;
            // clickedGem's opacity runs 0 to 100, hence the division. The copy glides between the
            // two cell centres, and the board itself only changes in LandTile when the copy
            // arrives.
            _slidingTile = new TweenTexture2D(_texblocks, CellCentre(clickedGem._row, clickedGem._col), new Vector2(_blockScale, _blockScale), 0f, Color.White * (clickedGem._opacity / 100f), clickedGem._name);
            screenManager.UpdateBall(_slidingTile, CellCentre(replaceGem._row, replaceGem._col));
            AudioManager.PlayEffect("swap");
            if (_listOfHelp.Count > 0)
            {
                _listOfHelp.RemoveAt(0);
                if (_listOfHelp.Count > 0)
                    _listOfHelp[0].Update();
            }
        }

        /// <summary>
        /// The slid tile has reached its cell: the board changes, the change is recorded for undo,
        /// the move is counted and the path traced again.
        /// </summary>
        private void LandTile()
        {
            int fr = clickedGem._row, fc = clickedGem._col, tr = replaceGem._row, tc = replaceGem._col;
            // The plate checks are taken before the cells change.
            bool fromPlate = isPlate(fr, fc), toPlate = isPlate(tr, tc);
            virtualMatrix[tr, tc] = clickedGem._name;
            virtualMatrix[fr, fc] = "None";
            Swap(_rotationMatrix, fr, fc, tr, tc);
            Swap(_starMatrix, fr, fc, tr, tc);
            Swap(_rotationValueMatrix, fr, fc, tr, tc);
            // The record keeps both cells and the plate flags, so Undo can reverse a slide onto or
            // off a plate.
            _listOfStates.Add(new SaveState(fr, fc, tr, tc, fromPlate || toPlate, fromPlate));
            if (toPlate && !fromPlate)
            {
                // A tile dropped on a plate goes onto its stack.
                _listOfPlates.Find(p => p.row == tr && p.col == tc).CreateOverLapTile(clickedGem._name);
                // The plate cell stays empty on the board, because the tile now lives in the
                // plate's stack.
                virtualMatrix[tr, tc] = "None";
            }
            _slidingTile = null;
            isTargetFound = false;
            moves++;
            // In Moving mode the ball is already under way: it finds its own path, tile by tile.
            if (!isMoving)
                TracePath();
            // If the ball does not start, the board waits for the finger to lift before it takes
            // touches again.
            if (isPathComplete && !isMoving)
                StartRolling();
            else
                isWaitingForLift = true;
        }

        private static void Swap<T>(T[,] matrix, int r1, int c1, int r2, int c2)
        {
            T value = matrix[r1, c1];
            matrix[r1, c1] = matrix[r2, c2];
            matrix[r2, c2] = value;
        }

        /// <summary>The turned name of a tile after a quarter turn clockwise.</summary>
        public static string RotatedName(string name)
        {
            // Each row maps a shape to the shape a quarter turn makes: "MovableLD" becomes
            // "MovableLU", and H and V swap. Cross maps to itself, and names with no match, such
            // as portals or "None", come back unchanged.
            string[,] turns =
            {
                { "LDUR", "LUDR" }, { "LUDR", "LDUR" }, { "Cross", "Cross" }, { "H", "V" }, { "V", "H" },
                { "LD", "LU" }, { "LU", "UR" }, { "UR", "DR" }, { "DR", "LD" },
                { "CD", "CL" }, { "CL", "CU" }, { "CU", "CR" }, { "CR", "CD" }
            };
            foreach (string prefix in new[] { "Fixed", "Movable", "Start", "End" })
            {
                if (!name.StartsWith(prefix))
                    continue;
                string shape = name.Substring(prefix.Length);
                for (int i = 0; i < turns.GetLength(0); i++)
                {
                    if (shape == turns[i, 0])
                        return prefix + turns[i, 1];
                }
            }
            return name;
        }

        /// <summary>The rotating copy has made its quarter turn: the cell holds the turned tile.</summary>
        private void EndRotation()
        {
            Vector2 position = _rotatePiece.getPosition();
            // The cell is found from the copy's centre, and a cell's centre truncates back to that
            // cell.
            int row = (int)((position.Y - upperGap) / imageHeight), col = (int)((position.X - leftGap) / imageWidth);
            virtualMatrix[row, col] = RotatedName(_rotatePiece._imageName);
            // The marker angle gains 90 degrees and wraps, so 270 becomes 0.
            _rotationValueMatrix[row, col] = (currentRotation + 90) % 360;
            isRotatePiece = false;
            moves++;
            TracePath();
            if (isPathComplete)
                StartRolling();
            else
                canDetectTouch = true;
        }

        /// <summary>Undo: the last recorded change is put back.</summary>
        private void StepBack()
        {
            // With an empty stack there is no sound and no change to moves, so moves never goes
            // below the recorded count.
            if (_listOfStates.Count == 0)
                return;
            AudioManager.PlaySound("undo");
            _listOfStates[_listOfStates.Count - 1].Undo();
            _listOfStates.RemoveAt(_listOfStates.Count - 1);
            moves--;
            TracePath();
        }

        public void UpdateStar(TweenTexture2D _tweenObject, Vector2 _finalScale, bool _isBackStar)
        {
            screenManager.UpdateStar(_tweenObject, _finalScale, _isBackStar);
        }
        #endregion

        #region Ball
        private void StartRolling()
        {
            canDetectTouch = false;
            isMoving = true;
            // The ball waits 15 frames. With _currentCount at 0 and isUpdatePath false, UpdateBall
            // first calls StartPath.
            timer = 15;
            _currentCount = 0;
        }

        /// <summary>Moving mode: the ball sets off as the level starts and finds its way tile by tile.</summary>
        private void StartMovingMode()
        {
            isMoving = true;
            timer = 60;
            // A count of -1 makes UpdateBall start from the start tile once the 60 frames have
            // passed.
            _currentCount = -1;
        }

        private void UpdateBall()
        {
            // The ball stops moving once the level is won or lost.
            if (!isMoving || islevelComplete || islevelFailed)
                return;
            if (timer > 0)
            {
                timer--;
                return;
            }
            // The first segment is set up here, and the ball moves from the next frame on.
            if (_currentCount == 0 && !isUpdatePath)
            {
                StartPath();
                return;
            }
            if (_currentCount == -1 && !isUpdatePath)
            {
                _currentCount = 0;
                AudioManager.PlaySound("rolling");
                UpdateVariablesAccordingToPiecesForMovingMode(_startRow, _startCol);
                return;
            }
            // At speed 1 the ball moves 4 units a frame, and the sprite spins a tenth of that in
            // radians.
            float step = 4f * _ballSpeed;
            _ballSpin += step / 10f;
            if (islinearPath)
            {
                Vector2 way = _ballFinalPosition - _ballPosition;
                // The last step snaps to the segment end instead of overshooting, and the next
                // tile is set up in the same frame.
                if (way.Length() <= step)
                {
                    _ballPosition = _ballFinalPosition;
                    NextSegment();
                }
                else
                {
                    way.Normalize();
                    _ballPosition += way * step;
                }
            }
            else
            {
                // The arc has a radius of half a cell around _ballCenter. A positive direction
                // lowers the angle by step / radius, a negative one raises it, and the angle is
                // clamped at maxRotation. With radius 35.5 and step 4, each frame turns about
                // 0.113 rad, so a quarter arc takes 14 frames.
                float radius = imageWidth / 2f;
                _ballRotation -= direction * step / radius;
                bool done = direction < 0 ? _ballRotation >= maxRotation : _ballRotation <= maxRotation;
                if (done)
                    _ballRotation = maxRotation;
                // Angle 0 puts the ball left of the centre and π/2 puts it below, because y grows
                // downward.
                _ballPosition = _ballCenter + radius * new Vector2(-(float)Math.Cos(_ballRotation), (float)Math.Sin(_ballRotation));
                if (done)
                    NextSegment();
            }
        }

        /// <summary>The ball has finished a tile: it picks up the tile's star and goes on to the next tile.</summary>
        private void NextSegment()
        {
            isUpdatePath = false;
            int row, col;
            // Moving mode keeps the ball's cell in _lastRow/_lastCol; the other modes read it from
            // the traced blocks by _currentCount.
            if (modeString == "Moving")
            {
                row = _lastRow;
                col = _lastCol;
            }
            else
            {
                row = _listOfBlocks[_currentCount].row;
                col = _listOfBlocks[_currentCount].col;
            }
            lastIndex = virtualMatrix[row, col];
            // The flag is cleared as the star is counted, so each star is collected once.
            if (_starMatrix[row, col])
            {
                _starMatrix[row, col] = false;
                starCount++;
                _star_sound.PlaySound();
                bursts.Add(new BurstAnimation(_ballPosition, Color.Yellow, 50, 1, 0.01f, 17));
            }
            if (lastIndex.StartsWith("End"))
            {
                LevelComplete();
                return;
            }
            if (modeString == "Moving")
            {
                // The start cell here is the one handed on to the next tile, and off the board the
                // level fails.
                if (_startRow < 0 || _startRow >= rows || _startCol < 0 || _startCol >= cols)
                    islevelFailed = true;
                else
                    UpdateVariablesAccordingToPiecesForMovingMode(_startRow, _startCol);
                // The moving-mode step may also set islevelFailed, and either way the summary
                // opens 20 frames later.
                if (islevelFailed)
                    summaryDelay = 20;
                return;
            }
            _currentCount++;
            UpdateVariablesAccordingToPieces(_listOfBlocks[_currentCount].row, _listOfBlocks[_currentCount].col);
        }

        private void LevelComplete()
        {
            AudioManager.StopSound("rolling");
            AudioManager.PlaySound("complete");
            islevelComplete = true;
            summaryDelay = 20;
            if (modeString != "Star")
                starCount = moves <= totalTurns ? 3 : moves <= totalTurns + 3 ? 2 : 1;
            MainPage.storeStarAndLevelScore(modeString, actual_level, starCount);
            // This counts as a first completion only on the highest level reached, and only then
            // is the reached level raised and saved.
            GameSummary.is_first_time_level_complete = actual_level == MainPage.LevelNumber[modeNumber];
            if (GameSummary.is_first_time_level_complete)
            {
                MainPage.LevelNumber[modeNumber]++;
                MainPage.storeLevelAndTotalScore(modeString, modeNumber);
            }
            levelNumber++;
            // The tiles the ball did not need fly off the board.
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    // Tiles off the traced path become projectiles and their cells are emptied,
                    // while the path tiles stay.
                    if (virtualMatrix[i, j] != "None" && !inBlocklist(i, j))
                    {
                        listOfProjectileStone.Add(new ProjectileMotion(virtualMatrix[i, j], i, j, 10, 0, 0.1f));
                        virtualMatrix[i, j] = "None";
                    }
                }
            }
            AudioManager.PlaySound("wood_fall");
        }

        private void ShowSummary()
        {
            AudioManager.StopSound("rolling");
            if (islevelFailed)
                AudioManager.PlaySound("fail");
            // This is set before the switch, so Update stops calling ShowSummary.
            isGameSummaryPage = true;
            GameSummary.isLevelComplete = islevelComplete;
            screenManager.setCurrentScreen(GameSummary.Instance, true);
        }
        #endregion

        public override void Update(GameTime gameTime)
        {
            _coin.UpdateContinuous();
            // The pop-in is over only when every tile's scale equals _blockScale exactly. Only
            // then do touches open, the first hint shows and Moving mode sets off.
            if (_listOfInitials.Count > 0 && _listOfInitials.TrueForAll(t => t.getScale().X == _blockScale))
            {
                _listOfInitials.Clear();
                canDetectTouch = true;
                if (_listOfHelp.Count > 0)
                    _listOfHelp[0].Update();
                if (modeString == "Moving")
                    StartMovingMode();
            }

            // One drag slides one tile: the board takes touches again once that finger has lifted.
            if (isWaitingForLift && TouchPanel.GetState().All(touch => touch.State == TouchLocationState.Released))
            {
                isWaitingForLift = false;
                canDetectTouch = true;
            }

            if (isSkipConfirmed)
            {
                isSkipConfirmed = false;
                ConfirmSkip();
            }

            if (isLevelEditor)
            {
                while (TouchPanel.IsGestureAvailable)
                {
                    gesture = TouchPanel.ReadGesture();
                    if (gesture.GestureType == GestureType.Tap)
                        LevelMakeTouch();
                }
            }
            else
            {
                TouchDetection();
            }

            // The tween must end exactly on the target centre for LandTile to run.
            if (_slidingTile != null && _slidingTile.getPosition() == CellCentre(replaceGem._row, replaceGem._col))
                LandTile();
            // The rotation is finished when the tween reaches exactly 90 degrees in radians.
            if (isRotatePiece && _rotatePiece.getRotation() == MathHelper.ToRadians(90))
                EndRotation();
            UpdateBall();

            // Both loops run backwards, so an entry removed during its own Update does not shift
            // the ones still to come.
            for (int i = listOfProjectileStone.Count - 1; i >= 0; i--)
                listOfProjectileStone[i].Update();
            for (int i = bursts.Count - 1; i >= 0; i--)
                bursts[i].Update(i);

            if ((islevelComplete || islevelFailed) && !isGameSummaryPage)
            {
                // summaryDelay counts down the 20 frames set at the win or loss.
                if (summaryDelay > 0)
                    summaryDelay--;
                else
                    ShowSummary();
            }
            base.Update(gameTime);
        }

        #region Draw helpers
        private void DrawTile(string name, Vector2 centre, float scale, Color color)
        {
            // Every tile name must have a frame in _sprites, or the lookup throws.
            SpriteFrame frame = _sprites[name];
            spriteBatch.Draw(_texblocks, centre, frame._source, color, frame.angle, frame.center, scale, SpriteEffects.None, 0f);
        }

        /// <summary>Draws the tile of a cell with its rotation marker and star; the sliding tile glides instead.</summary>
        private void DrawGems(int row, int col)
        {
            if (_listOfInitials.Count > 0)
                return;
            Vector2 centre = CellCentre(row, col);
            // Until LandTile runs, the slid tile still sits in its old cell, so it is drawn at the
            // tween's position.
            if (_slidingTile != null && row == clickedGem._row && col == clickedGem._col)
                centre = _slidingTile.getPosition();
            string name = virtualMatrix[row, col];
            DrawTile(name, centre, _blockScale, Color.White);
            if (_rotationMatrix[row, col])
                spriteBatch.Draw(_assets[4], centre, null, Color.White, MathHelper.ToRadians(_rotationValueMatrix[row, col]), new Vector2(_assets[4].Width / 2, _assets[4].Height / 2), _blockScale * 0.65f, SpriteEffects.None, 0);
            if (_starMatrix[row, col])
            {
                // The star is drawn at 0.9 times the tile scale, offset by the tile kind's star
                // position.
                Vector2 at = centre + (_listOfStarPositions.ContainsKey(name) ? _listOfStarPositions[name] : Vector2.Zero);
                spriteBatch.Draw(LevelPage.Instance._levelPage, at, _sprites["star1"]._source, Color.White, _sprites["star1"].angle, _sprites["star1"].center, 0.3f * _blockScale * 3, SpriteEffects.None, 0f);
            }
        }

        /// <summary>The traced path is shaded, and the ball drawn where it rolls.</summary>
        private void DrawPath()
        {
            foreach (Block block in _listOfBlocks)
                spriteBatch.Draw(screenManager.blank, new Rectangle(leftGap + block.col * imageWidth, upperGap + block.row * imageHeight, imageWidth, imageHeight), (isPathComplete ? Color.LightGreen : Color.White) * 0.15f);
            string ball = "ball_" + MainPage.selected_ball;
            // Dividing by the sprite's source width makes the ball 40% of a cell wide whatever its
            // image size.
            spriteBatch.Draw(_assets[5], _ballPosition, _sprites[ball]._source, Color.White, _sprites[ball].angle + _ballSpin, _sprites[ball].center, imageWidth * 0.4f / _sprites[ball]._source.Width, SpriteEffects.None, 0f);
        }

        /// <summary>The bottom bar: gift box, skip, restart, and undo or fast-forward while the ball rolls.</summary>
        private void BottomHeader()
        {
            spriteBatch.Draw(_assets[13], new Vector2(15, 660), Color.White);
            if (can_skip_level)
            {
                spriteBatch.Draw(_assets[14], new Vector2(110, 670), Color.White);
                spriteBatch.DrawString(gameFont, "50", new Vector2(176, 682), _fontColor, 0, Vector2.Zero, 0.4f, SpriteEffects.None, 0);
            }
            spriteBatch.Draw(MainPage.Instance._images, new Rectangle(345, 660, 60, 60), _sprites["game_btn_retry"]._source, Color.White);
            // Undo shows while the ball is still. While it moves, the fast button takes its place,
            // lit when _fastButtonFrame is 20.
            string second = isMoving ? (_fastButtonFrame == 20 ? "btn-fast-on" : "btn-fast") : "btn-undo";
            spriteBatch.Draw(MainPage.Instance._images, new Rectangle(415, 660, 60, 60), _sprites[second]._source, Color.White);
        }

        /// <summary>The header: coins, mode, level number, moves against the turns for three stars.</summary>
        private void DrawHeader()
        {
            spriteBatch.Draw(_assets[7], new Vector2(Device_Width / 2, 50), null, Color.White, 0, new Vector2(_assets[7].Width / 2, _assets[7].Height / 2), 0.67f, SpriteEffects.FlipVertically, 0);
            spriteBatch.DrawString(gameFont, MainPage.TotalCoins + "", new Vector2(55, 28), _fontColor, 0, Vector2.Zero, 0.45f, SpriteEffects.None, 0);
            spriteBatch.DrawString(gameFont, modeString, new Vector2((Device_Width - 0.5f * gameFont.MeasureString(modeString).X) / 2, 10), _fontColor, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
            DrawNumber(spriteBatch, actual_level + "", new Vector2(Device_Width / 2 - (actual_level + "").Length * 15 + 30, 110), Color.White, 0.5f);
            string movesText = "Moves " + moves + " / " + totalTurns;
            spriteBatch.DrawString(gameFont, movesText, new Vector2(Device_Width - 20 - 0.4f * gameFont.MeasureString(movesText).X, 28), _fontColor, 0, Vector2.Zero, 0.4f, SpriteEffects.None, 0);
            if (modeString == "Star")
                spriteBatch.DrawString(gameFont, "Stars " + starCount, new Vector2(20, 130), _fontColor, 0, Vector2.Zero, 0.4f, SpriteEffects.None, 0);
            if (isLevelEditor)
                DrawEditor();
        }

        /// <summary>The editor's palette (4 rows of 8), star and reset buttons, and save strip.</summary>
        private void DrawEditor()
        {
            for (int k = 0; k < _blocks.Length; k++)
            {
                // Palette cell k sits at ((k % 8) * 60, (k / 8) * 60), so k = 27 is at (180, 180).
                Rectangle cell = new Rectangle((k % 8) * 60, (k / 8) * 60, 60, 60);
                spriteBatch.Draw(screenManager.blank, cell, (k == selectedColor ? Color.Yellow : Color.Black) * 0.5f);
                if (_blocks[k] != "None")
                    DrawTile(_blocks[k], new Vector2(cell.Center.X, cell.Center.Y), 0.35f, Color.White);
            }
            spriteBatch.DrawString(gameFont, isRotationTouchEnable ? "stars" : "tiles", new Vector2(392, 245), Color.White, 0, Vector2.Zero, 0.3f, SpriteEffects.None, 0);
            spriteBatch.Draw(screenManager.blank, new Rectangle(0, 720, Device_Width, 80), Color.Black * 0.5f);
            spriteBatch.DrawString(gameFont, "save", new Vector2(215, 745), Color.White, 0, Vector2.Zero, 0.4f, SpriteEffects.None, 0);
        }
        #endregion
    }
}
