/*
 * Holds tuning tables indexed by a difficulty level from 0 to 9, plus a car speed offset chosen by
 * the starting difficulty. Callers set the starting difficulty, then read each table for the
 * current level. The offset is added to car speed only.
 */
using Microsoft.Xna.Framework;


namespace GalteNix
{
    public class DifficultyLevels
    {
        public enum DIFFICULTY {EASY, NORMAL, HARD, IMPOSSIBLE};
        
        /// <summary>
        /// The highest valid index into each ten-entry table; a level outside 0 to 9 makes the
        /// getters throw IndexOutOfRangeException.
        /// </summary>
        private int maxDifficulty = 9;
        
        //these are arrays of 10 values, which each are per-difficult
        private int[] curvePercentage = {65,65,65,60,55,55,53,52,51,50}; 
        /// <summary>
        /// Each table is read on its own, and the four percentage tables are not scaled to a common
        /// total, e.g. level 0 gives 65 + 32 + 5 + 1 = 103.
        /// </summary>
        private int[] straightPercentage = {32,32,32,35,38,40,40,40,42,42};
        private int[] crossingPercentage = {5,5,5,5,5,7,7,8,8,8};
        private int[] decorationsPercentage = {1,2,3,3,3,3,3,3,3,3};
        
        private float[] carSpeed = {0.024f,0.026f,0.028f,0.030f,0.032f,0.034f,0.036f,0.038f, 0.040f, 0.042f};
        private int[] goalIncreasePoints = {1350,1600,1850,2000,2500,3000,3500,3500,3500,3500};
        private DIFFICULTY startingDifficulty;
        private float addCarSpeedDifficulty;

        /// <summary>
        /// Only car speed depends on the starting difficulty: EASY adds nothing and IMPOSSIBLE adds
        /// 0.020. Until this is called the offset is 0 and the stored difficulty is EASY, the
        /// enum's first value.
        /// </summary>
        public void setStartingDifficulty(DIFFICULTY d)
        {
            startingDifficulty = d;

            switch(startingDifficulty)
            {
                case DIFFICULTY.EASY:
                    addCarSpeedDifficulty = 0;
                    break;

                case DIFFICULTY.NORMAL:
                    addCarSpeedDifficulty = 0.008f;
                    break;

                case DIFFICULTY.HARD:
                    addCarSpeedDifficulty = 0.014f;
                    break;

                case DIFFICULTY.IMPOSSIBLE:
                    addCarSpeedDifficulty = 0.020f;
                    break;

                default:
                    break;
            }
        }

        public DIFFICULTY getStartingDifficulty()
        {
            return startingDifficulty;
        }


        public int getMaxDifficulty()
        {
            return maxDifficulty;
        }

        /// <summary>
        /// Example: level 3 on HARD gives 0.030 + 0.014 = 0.044, and level 9 on IMPOSSIBLE gives
        /// 0.042 + 0.020 = 0.062.
        /// </summary>
        public float getCarSpeed(int difficultyLevel)
        {
            return carSpeed[difficultyLevel] + addCarSpeedDifficulty;
        }

        public int getStraightPercentage(int difficultyLevel)
        {
            return straightPercentage[difficultyLevel];
        }

        public int getCrossingPercentage(int difficultyLevel)
        {
            return crossingPercentage[difficultyLevel];
        }

        public int getDecorationsPercentage(int difficultyLevel)
        {
            return decorationsPercentage[difficultyLevel];
        }

        public int getCurvePercentage(int difficultyLevel)
        {
            return curvePercentage[difficultyLevel];
        }

        public int getGoalIncreasePoints(int difficultyLevel)
        {
            return goalIncreasePoints[difficultyLevel];
        }

        ~DifficultyLevels()
        {
        }
    }
}
