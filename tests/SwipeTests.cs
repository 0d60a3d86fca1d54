using UnityEngine;
using Xunit;
using static CrossyDirectionController;

public class SwipeTests
{
    // The dominant axis decides; a move at or under the threshold is a tap (Up); a tie goes vertical.
    [Fact]
    public void SwipeDirectionFollowsTheDominantAxis()
    {
        EngineHost.Reset();
        var input = new GameObject("input").AddComponent<CrossyDirectionController>();
        input.pointDownPosition = new Vector2(100, 100);
        input.minSwipeDistance = 10;

        Assert.Equal(SwipeDirection.Left, input.GetSwipeDirection(new Vector2(60, 90)));
        Assert.Equal(SwipeDirection.Right, input.GetSwipeDirection(new Vector2(140, 110)));
        Assert.Equal(SwipeDirection.Down, input.GetSwipeDirection(new Vector2(95, 50)));
        Assert.Equal(SwipeDirection.Up, input.GetSwipeDirection(new Vector2(105, 150)));
        Assert.Equal(SwipeDirection.Up, input.GetSwipeDirection(new Vector2(108, 100)));
        Assert.Equal(SwipeDirection.Down, input.GetSwipeDirection(new Vector2(80, 80)));
    }
}
