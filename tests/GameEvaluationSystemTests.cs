/*
 * Checks GameEvaluationSystem's rules with fixed numbers: a score from judgement counts, a chart's
 * total from its notes, the star level at each band edge, and a beat value split into seven digit
 * fields.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class GameEvaluationSystemTests
{
	[Fact]
	public void ScoresCountsChartsStarBandsAndBeatValues()
	{
		var counts = new EvaluationStruct { BAD = 2, PERFECT = 10, SHOWTIME_PERFECT = 1, TOTALCOMBO = 12, MAXCOMBO = 45, MISS = 7 };
		Assert.Equal(2 + 30 + 30 + 24 + 2 * 60, GameEvaluationSystem.GetGameScore(counts));

		var chart = new NoteData();
		chart.bars.Add(Enumerable.Repeat(new Notes { NotesValue = "201" }, 10).ToList());
		chart.bars.Add(new List<Notes> { new Notes { NotesValue = "225" }, new Notes { NotesValue = "6" } });
		Assert.Equal(30 + 60 + 11 + 300, GameEvaluationSystem.GetSongTotalScore(chart));

		// Band edges: 60 lifts to one star, 76 to two, 90 to three.
		Assert.Equal(new[] { 0, 1, 1, 2, 2, 3 }, new[] { 59, 60, 75, 76, 89, 90 }.Select(GameEvaluationSystem.GetStarLevel));

		var beat = GameEvaluationSystem.AnalysisBeatValue(1234567);
		Assert.Equal(new[] { 7, 6, 5, 4, 3, 2, 1 }, new[] { beat.BodyType, beat.ActionType, beat.FlyTime, beat.Animation_1, beat.Music_1, beat.Animation_2, beat.Music_2 });
	}
}
