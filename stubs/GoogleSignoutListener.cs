// Stand-in for the sign-in plugin's listener: remembers in PlayerPrefs whether to sign in automatically.
using UnityEngine;

public static class GoogleSignoutListener
{
	public static bool autoSignIn;

	/// <summary>Unset means true.</summary>
	public static void init()
	{
		autoSignIn = PlayerPrefs.GetInt("auto sign in", 1) == 1;
	}

	public static void signIn()
	{
		setAutoSignIn(true);
		GameServices.SignIn();
	}

	/// <summary>GameServices.ForceSignOut tells it.</summary>
	internal static void onSignedOut()
	{
		setAutoSignIn(false);
	}

	private static void setAutoSignIn(bool value)
	{
		autoSignIn = value;
		PlayerPrefs.SetInt("auto sign in", value ? 1 : 0);
		PlayerPrefs.Save();
	}
}
