/// <summary>
/// The game's achievements, reported to the games services by name.
/// </summary>
public static class Achievements
{
	public enum ACHIEVEMENTS
	{
		SCORE_5,
		SCORE_10,
		GEM_HAPPY,
		GEM_MAD,
		CASINO_NIGHT,
		CLOCK_TOWER,
		RUINED_AQUEDUCT,
		PRISON_VAULT,
		DREAM_WITHIN_A_DREAM,
		BACK_TO_WORK,
		DEEP_DREAM
	}

	public static void report(ACHIEVEMENTS achievement)
	{
		GameServices.UnlockAchievement(achievement.ToString());
	}
}
