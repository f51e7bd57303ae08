/*
 * Draws a scrollable test panel whose buttons call OpenFeint. They open the dashboard pages,
 * unlock or update an achievement, submit a score, show a notification and switch or refresh the
 * game feed. OnGUI lays out the rows top to bottom each frame, and three rows pair text fields
 * with a button, keeping the typed text in fields so it survives between frames.
 */
using UnityEngine;

public class OFUnityTest : MonoBehaviour
{   
    /// <summary>
    /// Initial text of the input fields; each is replaced by whatever the user types.
    /// </summary>
    private string mAchievementID = "1238372";
    private string mAchievementPercentage = "10";
    /// <summary>
    /// Kept across frames so the scroll view remembers its offset.
    /// </summary>
    private Vector2 scrollPosition = Vector2.zero;
    private string mLeaderboardID = "191863";
    private string mHighscore = "100";

    // For scrolling to work, all controls must fit within the rect passed into core
    private void OnGUI()
    {
        float buttonHeight = 40.0f;
        float buttonWidth = 280.0f;
        // Each row advances 50 px: 40 for the control and 10 of gap.
        float rowStep = 10.0f + buttonHeight;
        float top = 30.0f;
        Rect scrollRect = new Rect(0.0f, 0.0f, 320.0f, 400.0f);
        float contentWidth = 320.0f;
        float contentHeight = 580.0f;

        // Screens at least 640 wide double every size, for example rowStep 100, top 60 and a
        // 640x800 view.
        if (Screen.width >= 640)
        {
            buttonWidth *= 2.0f;
            buttonHeight *= 2.0f;
            rowStep *= 2.0f;
            top *= 2.0f;
            scrollRect.width *= 2.0f;
            scrollRect.height *= 2.0f;
            contentWidth *= 2.0f;
            contentHeight *= 2.0f;
        }

        // Centres the buttons: (320 - 280) / 2 = 20, or 40 when doubled.
        float left = (contentWidth - buttonWidth) / 2.0f;

        // The eleven rows end at 30 + 10 * 50 + 40 = 570, inside the 580-high content, so the
        // 400-high view scrolls. Doubled, they end at 1140 of 1160.
        scrollPosition = GUI.BeginScrollView(scrollRect, scrollPosition, new Rect(0.0f, 0.0f, contentWidth, contentHeight));

        if (GUI.Button(new Rect(left, top, buttonWidth, buttonHeight), "Dashboard"))
        {
            OpenFeint.LaunchDashboard();
        }
        top += rowStep;

        if (GUI.Button(new Rect(left, top, buttonWidth, buttonHeight), "Leaderboards"))
        {
            OpenFeint.LaunchDashboard(OpenFeint.eDashboardPage.Leaderboards);
        }
        top += rowStep;

        if (GUI.Button(new Rect(left, top, buttonWidth, buttonHeight), "Achievements"))
        {
            OpenFeint.LaunchDashboard(OpenFeint.eDashboardPage.Achievements);
        }
        top += rowStep;

        // GUI.TextField returns the edited text each frame, and storing it back is what keeps the
        // edit.
        string achievementID = GUI.TextField(new Rect(left, top, buttonWidth / 2.0f - 5.0f, buttonHeight), mAchievementID);
        if (achievementID != mAchievementID)
        {
            mAchievementID = achievementID;
        }
        if (GUI.Button(new Rect(left + buttonWidth / 2.0f + 5.0f, top, buttonWidth / 2.0f - 10.0f, buttonHeight), "Unlock Achievement"))
        {
            OpenFeint.UnlockAchievement(achievementID);
        }
        top += rowStep;

        string achievementPercentage = GUI.TextField(new Rect(left, top, buttonWidth / 2.0f - 5.0f, buttonHeight), mAchievementPercentage);
        if (achievementPercentage != mAchievementPercentage)
        {
            mAchievementPercentage = achievementPercentage;
        }
        if (GUI.Button(new Rect(left + buttonWidth / 2.0f + 5.0f, top, buttonWidth / 2.0f - 10.0f, buttonHeight), "Update Achievement"))
        {
            // Convert.ToInt32 throws on text that is not an integer, so a non-numeric percentage
            // raises an exception on click.
            OpenFeint.UpdateAchievement(achievementID, System.Convert.ToInt32(achievementPercentage), true);
        }
        top += rowStep;

        // This row splits the width into thirds: leaderboard id, score and the submit button.
        string leaderboardID = GUI.TextField(new Rect(left, top, buttonWidth / 3.0f - 5.0f, buttonHeight), mLeaderboardID);
        if (leaderboardID != mLeaderboardID)
        {
            mLeaderboardID = leaderboardID;
        }
        string highscore = GUI.TextField(new Rect(left + buttonWidth / 3.0f, top, buttonWidth / 3.0f - 5.0f, buttonHeight), mHighscore);
        if (mHighscore != highscore)
        {
            mHighscore = highscore;
        }
        if (GUI.Button(new Rect(left + buttonWidth / 3.0f * 2.0f + 10.0f, top, buttonWidth / 3.0f - 5.0f, buttonHeight), "Submit High Score"))
        {
            // Convert.ToInt64 likewise throws if the score text is not a whole number.
            OpenFeint.SubmitHighScore(System.Convert.ToInt64(mHighscore), mLeaderboardID);
        }
        top += rowStep;

        if (GUI.Button(new Rect(left, top, buttonWidth, buttonHeight), "In-game Notification"))
        {
            OpenFeint.InGameNotification("notification", string.Empty);
        }
        top += rowStep;

        if (GUI.Button(new Rect(left, top, buttonWidth, buttonHeight), "Switch Game Feed"))
        {
            OpenFeint.SwitchGameFeed();
        }
        top += rowStep;

        if (GUI.Button(new Rect(left, top, buttonWidth, buttonHeight), "Refresh Game Feed"))
        {
            OpenFeint.RefreshGameFeed();
        }
        top += rowStep;

        if (GUI.Button(new Rect(left, top, buttonWidth, buttonHeight), "Switch Customize Game Feed"))
        {
            OpenFeint.SwitchCustomizeGameFeed();
        }
        top += rowStep;

        GUI.Label(new Rect(left, top, buttonWidth, buttonHeight), OpenFeint.releaseVersionString);

        GUI.EndScrollView();
    }
    
}
