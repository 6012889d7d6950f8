/*
 * Checks that booting on Android lands on the main menu and keeps the app object, and that the
 * GamePlay intro ends once, at the play position.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void BootOnAndroidLoadsMainMenuKeepingTheAppObject()
	{
		Host host = new Host(RuntimePlatform.Android);

		Assert.NotNull(GameObject.Find("PlanePicker"));
		Assert.Same(host.App, GameObject.Find("AppEventHandler").GetComponent<AppEventHandler>());
	}

	[Fact]
	public void TheIntroEndsAtThePlayPositionWithOnIntroDoneOnce()
	{
		var intro = Posted(NotificationType.OnIntroDone);
		Host host = Scene("GamePlay");
		host.Execute("wait 9.5");
		// At 9.5 seconds the intro is still running.
		Assert.Empty(intro);

		host.Execute("wait 2.5");
		// By 12 seconds it has posted OnIntroDone exactly once and left the plane at (0, -2, 0).
		Assert.Single(intro);
		Assert.Equal(new Vector3(0, -2, 0), GameObject.Find("Player").transform.position);
	}
}
