/*
 * Checks that the notification bus calls only the listeners of the posted type, and that a
 * listener can be removed by passing a new delegate built from the same method.
 */
using Xunit;

public class NotificationCenterTests : GameTest
{
	/// <summary>
	/// Call counts for the two listeners below.
	/// </summary>
	private int coins, spawns;

	private void OnCoinGet(Notification note) { coins++; }
	private void OnCoinSpawn(Notification note) { spawns++; }

	[Fact]
	public void PostReachesOnlyListenersOfItsTypeAndRemovalWorksWithANewDelegate()
	{
		NotificationCenter.defaultCenter.addListener(OnCoinGet, NotificationType.OnCoinGet);
		NotificationCenter.defaultCenter.addListener(OnCoinSpawn, NotificationType.OnCoinSpawn);
		NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnCoinGet));
		Assert.Equal(1, coins);
		Assert.Equal(0, spawns);

		// The new delegate compares equal to the one added, since delegates are equal when their
		// target and method are the same.
		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(OnCoinGet), NotificationType.OnCoinGet);
		NotificationCenter.defaultCenter.removeListener(new OnNotificationDelegate(OnCoinSpawn), NotificationType.OnCoinSpawn);
		NotificationCenter.defaultCenter.postNotification(new Notification(NotificationType.OnCoinGet));
		Assert.Equal(1, coins);
	}
}
