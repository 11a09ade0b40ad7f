namespace DBHelper
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using SQLite;

    /// <summary>One saved value: settings, coins, owned balls ("ball_N"), mode unlocks, the level reached in each mode.</summary>
    public class Info
    {
        [PrimaryKey]
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>The best result of one level of one mode.</summary>
    public class LevelScore
    {
        [PrimaryKey]
        public string Id { get; set; }
        public string Mode { get; set; }
        public int Level { get; set; }
        public int Stars { get; set; }
        public int BestMoves { get; set; }
    }

    /// <summary>
    /// The saved progress, in an SQLite file under the user's personal folder.
    /// </summary>
    public class DatabaseHelperClass
    {
        public static string DatabasePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "letmeroll.db3"); }
        }

        /// <summary>What a first start saves: sound and music on, 50 coins, the first ball owned and selected.</summary>
        private static readonly string[,] defaults =
        {
            { "sound", "0" }, { "music", "0" }, { "coins", "50" }, { "reviewed", "0" }, { "launch_count", "0" },
            { "selected_ball", "0" }, { "ball_0", "" }, { "Classic", "true" }
        };

        private SQLiteConnection Open()
        {
            return new SQLiteConnection(DatabasePath);
        }

        public void CreateDatabase()
        {
            using (var db = Open())
            {
                db.CreateTable<Info>();
                db.CreateTable<LevelScore>();
                for (int i = 0; i < defaults.GetLength(0); i++)
                {
                    if (db.Find<Info>(defaults[i, 0]) == null)
                        db.Insert(new Info { Name = defaults[i, 0], Value = defaults[i, 1] });
                }
            }
        }

        /// <summary>Saves the value under the name, replacing any value it had.</summary>
        public void UpdateNewInfo(string name, string value)
        {
            using (var db = Open())
            {
                db.InsertOrReplace(new Info { Name = name, Value = value });
            }
        }

        public Dictionary<string, string> GetAllInfo()
        {
            var all = new Dictionary<string, string>();
            using (var db = Open())
            {
                foreach (Info info in db.Table<Info>())
                    all[info.Name] = info.Value;
            }
            return all;
        }

        /// <summary>The saved result of a level, or null when it was never completed.</summary>
        public LevelScore GetLevelScore(string mode, int level)
        {
            using (var db = Open())
            {
                return db.Find<LevelScore>(mode + "_" + level);
            }
        }

        /// <summary>Keeps the most stars and the fewest moves ever reached on the level.</summary>
        public void StoreLevelScore(string mode, int level, int stars, int moves)
        {
            using (var db = Open())
            {
                LevelScore score = db.Find<LevelScore>(mode + "_" + level);
                if (score == null)
                {
                    db.Insert(new LevelScore { Id = mode + "_" + level, Mode = mode, Level = level, Stars = stars, BestMoves = moves });
                }
                else
                {
                    score.Stars = Math.Max(score.Stars, stars);
                    score.BestMoves = score.BestMoves == 0 ? moves : Math.Min(score.BestMoves, moves);
                    db.Update(score);
                }
            }
        }
    }
}
