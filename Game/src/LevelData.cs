using System;

namespace Game
{
    /// <summary>
    /// A level's layout from LEVELS.json, and its saved result.
    /// </summary>
    [Serializable]
    public class LevelData
    {
        /// <summary>
        /// Stars won over all levels.
        /// </summary>
        public static ushort wonStarsCount;

        public float time; // Seconds for the time bar; 0 keeps the start speed
        public int[] rows; // Left and right side of each row, in pairs: 0 blind, 1 open, 2 doubled
        public int[] columns; // Top and bottom side of each column, in pairs
        public int[] boxes; // Row and column of each box, in pairs

        public float bestTime;
        public byte wonStars;
    }

    [Serializable]
    public class LevelsData
    {
        public LevelData[] levels;

        /// <summary>
        /// Gives empty arrays where the file leaves a level's array out, so every level is whole
        /// before saves load.
        /// </summary>
        public void NormalizeData()
        {
            for (int i = 0; i < levels.Length; i++)
            {
                levels[i].rows = levels[i].rows ?? new int[0];
                levels[i].columns = levels[i].columns ?? new int[0];
                levels[i].boxes = levels[i].boxes ?? new int[0];
            }
        }
    }
}
