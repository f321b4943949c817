using UnityEngine;

// Every time you change your Asset Bundles, increment this number. 
public static class CurrentBundleVersion
{
	/// <summary>
	/// A static readonly field, so the value is fixed for the whole run and only changes by editing
	/// this file.
	/// </summary>
	public static readonly string version = "0.1.9";	
}
