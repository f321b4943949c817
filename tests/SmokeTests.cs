using Xunit;

public class SmokeTests : GameTest {
	[Fact]
	public void StartsAtTheMenu() {
		StartGame();
	}
}
