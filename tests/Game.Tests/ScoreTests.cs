/*
 * Checks that SaveScore ranks a score into the table of the given mode, keeps ten entries, and
 * returns true only for first place.
 */
using UnityEngine;
using Xunit;

// The Unity stand-in keeps static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScoreTests
{
	[Fact]
	public void SaveScoreRanksIntoTheModesTable()
	{
		GameScore score = new GameObject("Game").AddComponent<GameScore>();
		for (int i = 0; i < 10; i++)
		{
			score.easyScoreList.Add(new GameScore.ScoreItem("E" + i, (10 - i) * 10, 0f));
			score.hardScoreList.Add(new GameScore.ScoreItem("H" + i, (10 - i) * 10, 0f));
		}

		// With scores from 100 down to 10, a 50 goes ahead of the equal E5, E9 drops off, and
		// false means it did not take first place.
		Assert.False(score.SaveScore("scoreEasy", "TIE", 50, 1f));
		Assert.Equal("TIE", score.easyScoreList[5].Name);
		Assert.Equal("E5", score.easyScoreList[6].Name);
		Assert.Equal(10, score.easyScoreList.Count);

		Assert.False(score.SaveScore("scoreEasy", "LOW", 5, 1f));
		Assert.DoesNotContain(score.easyScoreList, s => s.Name == "LOW");

		Assert.True(score.SaveScore("scoreHard", "TOP", 100, 2f));
		Assert.Equal("TOP", score.hardScoreList[0].Name);
		Assert.Equal(10, score.hardScoreList.Count);
		Assert.Equal("E0", score.easyScoreList[0].Name);
	}
}
