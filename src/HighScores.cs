/*
 * Keeps a ranked table of highScoreSize name and score pairs in two parallel lists, highest first,
 * starting as blank names scoring 0.
 */
using System.Collections.Generic;

namespace RENRERA
{
    class HighScores
    {
        public List<string> playersNames;
        public List<int> playersScores;
        /// <summary>
        /// Read only by the constructor; changing it later does not resize the lists.
        /// </summary>
        public int highScoreSize = 20;

        public HighScores()
        {
            playersNames = new List<string>();
            for (int i = 0; i < highScoreSize; i++)
                playersNames.Add(" ");

            playersScores = new List<int>();
            for (int i = 0; i < highScoreSize; i++)
                playersScores.Add(0);
        }

        public void AddNewScore(string newName, int newScore)
        {
            bool newBigScore = false;
            int newBigScoreLocation = 0;

            // Scanning bottom up leaves the location at the highest-ranked score beaten: with 100,
            // 50, 0 a 60 lands at index 1. Ties go below, and 0 never enters.
            for (int i = playersScores.Count - 1; i >= 0; i--)
            {
                if (newScore > playersScores[i])
                {
                    newBigScore = true;
                    newBigScoreLocation = i;               
                }
            }

            if (newBigScore == true)
            {
                // Shifts entries down one from the insert point; the old last entry drops out, so
                // length stays fixed.
                for (int i = playersScores.Count - 1; i > newBigScoreLocation; i--)
                    {
                        playersNames[i] = playersNames[i-1];
                        playersScores[i] = playersScores[i-1];
                    }

                playersNames[newBigScoreLocation] = newName;
                playersScores[newBigScoreLocation] = newScore;
            }


        }


    }
}
