// Stand-in for the UniRate plug-in: prints the request to rate the app that the store would show.
using System;

public class UniRate
{
	public static readonly UniRate Instance = new UniRate();

	public void RateIfNetworkAvailable()
	{
		Console.WriteLine("store: please rate this app");
	}
}
