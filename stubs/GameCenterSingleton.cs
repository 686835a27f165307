// Stand-in for the Game Center plugin: there is no Game Center on this platform, so Instance is null.
public class GameCenterSingleton
{
	public static GameCenterSingleton Instance
	{
		get { return null; }
	}

	public void Initialize()
	{
	}
}
