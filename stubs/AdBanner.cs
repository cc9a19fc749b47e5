/*
 * Stand-in of the ad service's banner, not a real ad network: it shows no ad, it prints what would be on
 * screen ("[ad] banner shown", "[ad] banner hidden").
 */
using System;

public static class AdBanner
{
	public static void show(bool value)
	{
		Console.WriteLine(value ? "[ad] banner shown" : "[ad] banner hidden");
	}
}
