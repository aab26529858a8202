/*
 * Holds saved high-score tables for four modes (solo, multi, live and link), each kept as a list
 * of names and a list of scores.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using System.Collections.Generic;
using EasyStorage;


namespace RENRERA
{
    /// <summary>
    /// A serializable object representing the save data
    /// </summary>
    public class SaveData
    {
        /// <summary>
        /// Each names list must stay as long as its scores list, because entry k of one pairs with
        /// entry k of the other.
        /// </summary>
        public List<string> soloPlayersNames;
        public List<int> soloPlayersScores;
        public List<string> multiPlayersNames;
        public List<int> multiPlayersScores;
        public List<string> livePlayersNames;
        public List<int> livePlayersScores;
        public List<string> linkPlayersNames;
        public List<int> linkPlayersScores;

        /// <summary>
        /// Starts every list empty, so a new save holds no scores.
        /// </summary>
        public SaveData()
        {
            soloPlayersNames = new List<string>();
            soloPlayersScores = new List<int>();
            multiPlayersNames = new List<string>();
            multiPlayersScores = new List<int>();
            livePlayersNames = new List<string>();
            livePlayersScores = new List<int>();
            linkPlayersNames = new List<string>();
            linkPlayersScores = new List<int>();
        }
    }
}
