/*
 * Checks how CurrentLevelModel reads a level's lose condition: a positive move count makes it
 * moves-based even when a time is also set, and a zero move count makes it time-based with that
 * time as timeLeft.
 */
using Xunit;

public class CurrentLevelModelTests
{
    static LevelModel Level(int moves, int time)
    {
        return new LevelModel { number = 3, loseCond = new LoseCondModel { moves = moves, time = time } };
    }

    [Fact]
    public void MovesTakePriorityOverTime()
    {
        var both = new CurrentLevelModel(Level(5, 60));
        Assert.True(both.isMovesBased);
        Assert.False(both.isTimeBased);
        Assert.False(both.useMoveTime);

        var time = new CurrentLevelModel(Level(0, 60));
        Assert.False(time.isMovesBased);
        Assert.True(time.isTimeBased);
        Assert.Equal(60f, time.timeLeft);
    }

    [Fact]
    public void MovesStopAtZeroWhilePlayStepsGoOn()
    {
        // With one move allowed, the second UseMove finds none left, so movesLeft stops at 0 and
        // movesUsed stays 1, while currentPlay.stepsUsed still counts both calls.
        var level = new CurrentLevelModel(Level(1, 0));
        level.UseMove();
        level.UseMove();
        Assert.Equal(0, level.movesLeft);
        Assert.Equal(1, level.movesUsed);
        Assert.Equal(2, level.currentPlay.stepsUsed);
    }
}
