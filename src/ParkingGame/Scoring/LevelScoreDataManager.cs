using System.Collections.Generic;
using System.Linq;
using DataManagement;
using ParkingGame.Levels;

namespace ParkingGame.Scoring
{
    /// <summary>
    /// The best result saved for each level, kept apart per game mode, difficulty and vehicle, in the
    /// prefs under "Scores/&lt;mode&gt;/&lt;difficulty&gt;/&lt;vehicle&gt;".
    /// </summary>
    public class LevelScoreDataManager : DocsDataManager
    {
        private static LevelScoreDataManager instance;

        public static LevelScoreDataManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LevelScoreDataManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// One entry per level of the mode, in the order of LevelDataManager.GetLevelList; a level
        /// never finished has an empty entry.
        /// </summary>
        public List<LevelScoreData> LoadModeScores(GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType)
        {
            Dictionary<string, LevelScoreData> scores = LoadScores(gameMode, gameDifficulty, vehicleType);
            return LevelDataManager.Instance.GetLevelList(gameMode).Select(x => scores.TryGetValue(x, out LevelScoreData score) ? score : new LevelScoreData()).ToList();
        }

        public LevelScoreData LoadLevelScore(GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType, string levelName)
        {
            LevelScoreData score;
            return LoadScores(gameMode, gameDifficulty, vehicleType).TryGetValue(levelName, out score) ? score : new LevelScoreData();
        }

        /// <summary>
        /// Keeps the better of the saved and the given result: more stars, and the shorter time of
        /// a run that earned stars.
        /// </summary>
        public void SaveLevelScore(GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType, string levelName, LevelScoreData score)
        {
            Dictionary<string, LevelScoreData> scores = LoadScores(gameMode, gameDifficulty, vehicleType);
            LevelScoreData best;
            if (!scores.TryGetValue(levelName, out best))
            {
                best = scores[levelName] = new LevelScoreData();
            }
            best.StarCount = System.Math.Max(best.StarCount, score.StarCount);
            if (score.StarCount > 0 && (best.TimeBest <= 0 || score.TimeBest < best.TimeBest))
            {
                best.TimeBest = score.TimeBest;
            }
            SaveData(CreatePath(gameMode, gameDifficulty, vehicleType), scores);
        }

        private Dictionary<string, LevelScoreData> LoadScores(GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType)
        {
            return LoadData<Dictionary<string, LevelScoreData>>(CreatePath(gameMode, gameDifficulty, vehicleType)) ?? new Dictionary<string, LevelScoreData>();
        }

        private static string CreatePath(GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType)
        {
            return "Scores/" + gameMode + "/" + gameDifficulty + "/" + vehicleType;
        }

        /// <summary>
        /// Raised with the mode, difficulty, vehicle and index of a level unlocked ahead of its turn.
        /// </summary>
        public event System.Action<GameMode, GameDifficulty, VehicleType, int> LevelUnlocked = delegate { };
    }
}
