using UnityEngine;

/// <summary>
/// Signs the player in to the game service and reports the endless high score and the endless and
/// stage achievements. Each achievement ID pairs with the score or stage at the same index.
/// </summary>
public class GooglePlayManager : MonoBehaviour
{
    public string leaderboardID;

    public string[] endlessAchievementID;
    public int[] endlessAchievementScore;

    public string[] challengeAchievementID;
    public int[] challengeAchievementStage;

    public void StartGooglePlayActivate()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            Debug.Log("Google Play sign-in: " + success);
        });
    }

    public void HighScoreReport(int score)
    {
        Social.ReportScore(score, leaderboardID, (bool success) => { });
    }

    /// <summary>
    /// Unlocks every endless achievement whose score the given score reaches.
    /// </summary>
    public void EndelssAchievementSet(int score)
    {
        for (int i = 0; i < endlessAchievementID.Length; i++)
        {
            if (score >= endlessAchievementScore[i])
            {
                Social.ReportProgress(endlessAchievementID[i], 100.0, (bool success) => { });
            }
        }
    }

    /// <summary>
    /// Unlocks every stage achievement whose stage number the cleared stage reaches.
    /// </summary>
    public void ChallengeAchievementSet(int stage)
    {
        for (int i = 0; i < challengeAchievementID.Length; i++)
        {
            if (stage >= challengeAchievementStage[i])
            {
                Social.ReportProgress(challengeAchievementID[i], 100.0, (bool success) => { });
            }
        }
    }
}
