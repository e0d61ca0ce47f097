/*
 * Runs a fresh game for a second: no exception is logged, and Total shows 0.
 */
using Xunit;

public class SceneTests
{
	[Fact]
	public void TheSceneLoadsAndRuns()
	{
		Play.Start();
		Play.Wait(1);
		Assert.DoesNotContain("Exception", Play.Log.ToString());
		Assert.Equal("0", Play.Get<UILabel>("UI Root/Game/Total").text);
	}
}
