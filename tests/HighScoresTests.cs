/*
 * Checks the order and size of HighScores through its name and score lists. An empty slot holds
 * the name " " and the score 0.
 */
using Xunit;

namespace RENRERA.Tests
{
    public class HighScoresTests
    {
        [Fact]
        public void ScoresRankHighestFirstAndATieGoesBelowTheScoreItTies()
        {
            HighScores table = new HighScores();

            table.AddNewScore("first", 100);
            table.AddNewScore("second", 300);
            table.AddNewScore("third", 200);
            // A tie ranks below the entry already there: "fourth" comes after "third".
            table.AddNewScore("fourth", 200);

            Assert.Equal(new[] { "second", "third", "fourth", "first", " " }, table.playersNames.GetRange(0, 5));
            Assert.Equal(new[] { 300, 200, 200, 100, 0 }, table.playersScores.GetRange(0, 5));
        }

        [Fact]
        public void ANoughtNeverEntersAndAFullTablesLastPlaceDropsOut()
        {
            HighScores table = new HighScores();
            table.AddNewScore("nobody", 0);
            Assert.Equal(" ", table.playersNames[0]);

            // Scores from 200 down to 10 fill all 20 places. A score of 15 then takes 20th place,
            // 10 drops out, and the count stays at 20.
            for (int score = 200; score >= 10; score -= 10)
                table.AddNewScore("player" + score, score);
            table.AddNewScore("late", 15);

            Assert.Equal(20, table.playersScores.Count);
            Assert.Equal("late", table.playersNames[19]);
            Assert.Equal(15, table.playersScores[19]);
            Assert.DoesNotContain("player10", table.playersNames);
        }
    }
}
