/*
 * A Boot object is stepped through 0.99 s with no scene request, then 0.02 s more, after which
 * exactly one request, for A01_Title, must exist.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : EngineTest
{
	[Fact]
	public void AsksForTheTitleOnceOneSecondHasPassed()
	{
		new GameObject("Boot").AddComponent<Boot>();

		EngineHost.Step(0.5f);
		EngineHost.Step(0.49f);
		Assert.Empty(SceneManager.Requests);

		EngineHost.Step(0.02f);
		Assert.Equal(new[] { "A01_Title" }, SceneManager.Requests);
	}
}
