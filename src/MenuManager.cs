/*
 * Sets up the main menu: it loads or creates the local user save, then Start sets up audio,
 * reschedules two reminder notifications, counts visits toward a rate-the-app prompt, totals stars
 * into an achievement and builds one button per level. FixedUpdate then runs a one-way chain of
 * flags. Once Facebook reports logged in, it logs into Cloud and requests level data for the user,
 * then for friends a second later. When Cloud reaches LOGGED_IN it saves the user. Pending
 * requests open the messages window. Each stage fires only once per scene load.
 */
using I2.Loc;
using UnityEngine;

public class MenuManager : Singleton<MenuManager>
{
    public GameObject prefabAudioManager;
    public GameObject prefabLevelButton;
    public Transform levelsContent;
    private bool cloudDataUpdated;
    private bool cloudDataUpdatedFinish;
    private bool cloudIsLogin;
    private bool showMessages;

    /// <summary>
    /// Awake runs before Start, so the User data read in Start is already loaded or created.
    /// </summary>
    private void Awake ( )
    {
        if ( !Storage.ExistUserFile ( ) )
            Storage.CreateUser ( );
        else
            Storage.LoadUser ( );
    }

    public void Start ( )
    {
        Singleton<AudioManager>.Instance.Init ( );
        this.cloudDataUpdated = false;
        this.cloudDataUpdatedFinish = false;
        this.cloudIsLogin = false;
        this.showMessages = false;
        this.RenewNotifications ( );
        this.CheckRateApp ( );

        // Reset before summing so the value is recomputed from current stars rather than added to
        // a saved total; levels with 3, 2 and 0 stars give 5.
        User.Achievement[(int)AchievementType.ACHIEVEMENT2_CONQUEROR] = 0;
        foreach ( LevelCompleted levelCompleted in User.Levels )
            User.Achievement[(int)AchievementType.ACHIEVEMENT2_CONQUEROR] += levelCompleted.Stars;
        Storage.SaveAchievement ( );

        // A button for every level of every chapter; level ids run across chapters, 30 to a chapter
        for ( int chapterId = 0; chapterId < Singleton<GameManager>.Instance.gameData.chapters.Count; chapterId++ )
            for ( int i = 0; i < Singleton<GameManager>.Instance.gameData.chapters[chapterId].levels.Count; i++ )
            {
                GameObject levelButton = Instantiate ( this.prefabLevelButton );
                levelButton.transform.SetParent ( this.levelsContent, false );
                // For example, chapter 1, position 4 gets level id 34.
                levelButton.GetComponent<LevelButton> ( ).UpdateData ( chapterId, chapterId * 30 + i );
            }
    }

    private void FixedUpdate ( )
    {
        // The flag limits this branch to the first frame that Facebook reports logged in, so
        // Cloud.LogIn is attempted at most once.
        if ( !this.cloudDataUpdated && Singleton<FacebookManager>.Instance.FacebookState == FacebookStateType.LOGGED_IN )
        {
            // Activate the window achievement and show the element achievement
            WindowAchievements.Instance.UpdateWindow ( );

            // Log in Cloud
            if ( !Cloud.IsLogIn() )
            {
                Facebook.Unity.AccessToken accessToken = Facebook.Unity.AccessToken.CurrentAccessToken;
                Cloud.LogIn( User.FacebookID, accessToken.TokenString, accessToken.ExpirationTime );
            }

            // Only once
            this.cloudDataUpdated = true;
        }

        // Cloud.IsLogIn may only turn true on a later frame, so this waits for it; the flag sends
        // the level requests just once.
        if ( !this.cloudDataUpdatedFinish && this.cloudDataUpdated && Cloud.IsLogIn() )
        {
            this.UpdateLevelsDataUser ( );
            // Friends' data is requested one second after the user's, by method name, so renaming
            // UpdateLevelsDataFriends breaks this call without a compile error.
            Invoke ( "UpdateLevelsDataFriends", 1f );

            // Only once
            this.cloudDataUpdatedFinish = true;
        }

        if ( !this.cloudIsLogin && this.cloudDataUpdatedFinish && Cloud.CloudState == CloudStateType.LOGGED_IN )
        {
            Storage.SaveUser ( );

            // Only once
            this.cloudIsLogin = true;
        }

        // This does not depend on the cloud chain and is checked once, so requests that arrive
        // later do not open the window from here.
        if ( !this.showMessages && Singleton<FacebookManager>.Instance.FacebookState == FacebookStateType.LOGGED_IN )
        {
            if ( Singleton<FacebookManager>.Instance.Request.Count > 0 )
                Singleton<WindowsManager>.Instance.Show ( WindowMessages.Instance );

            // Only Once
            this.showMessages = true;
        }
    }
    
    public void Exit ( )
    {
        Application.Quit ( );
    }

    private void RenewNotifications ( )
    {
        NativeToolkit.ClearAllLocalNotifications ( );

        // Delays are written as days times 24 times 60, so 3 days here and 7 days below; ids 1 and
        // 2 tell the two apart.
        NativeToolkit.ScheduleLocalNotification ( LocalizationManager.GetTermTranslation ( "notification1Title" ), LocalizationManager.GetTermTranslation ( "notification1Message" ), 1, 3 * 24 * 60, "sound_notification", true, "ic_notification", "ic_notification_large" );
        NativeToolkit.ScheduleLocalNotification ( LocalizationManager.GetTermTranslation ( "notification2Title" ), LocalizationManager.GetTermTranslation ( "notification2Message" ), 2, 7 * 24 * 60, "sound_notification", true, "ic_notification", "ic_notification_large" );
    }
    
    /// <summary>
    /// A preference of -1 means prompts are off for good; otherwise it counts menu visits. A value
    /// of 9 becomes 10, resets to 0 and shows the prompt after 3 seconds; values below -1 also
    /// reset.
    /// </summary>
    private void CheckRateApp ( )
    {
        if ( User.RateAppPreference == -1 )
            return;

        User.RateAppPreference++;
        if ( User.RateAppPreference >= 10 || User.RateAppPreference < -1 )
        {
            User.RateAppPreference = 0;
            Invoke( "RateApp", 3f);
        }
        Storage.SaveUser ( );
    }
    
    public void RateApp ( )
    {
        NativeToolkit.RateApp ( LocalizationManager.GetTermTranslation ( "rateTitle" ), LocalizationManager.GetTermTranslation ( "rateSubtitle" ), LocalizationManager.GetTermTranslation ( "rateMsj1" ), LocalizationManager.GetTermTranslation ( "rateMsj2" ), LocalizationManager.GetTermTranslation ( "rateMsj3" ), string.Empty, this.AppRated );
    }
    
    private void AppRated ( string result )
    {
        // Only a result of "0" turns prompts off; any other answer leaves the counter at 0, so the
        // prompt returns ten visits later.
        if ( result == "0" )
        {
            User.RateAppPreference = -1;
            Storage.SaveUser ( );
        }
    }
    
    private void UpdateLevelsDataUser ( )
    {
        string[] users = { User.FacebookID.Trim ( ), };
        Cloud.UpdateLevelsData( users );
    }

    private void UpdateLevelsDataFriends ( )
    {
        // The array is sized from Friends.Count, so an empty friend list sends an empty array to
        // Cloud.UpdateLevelsData.
        string[] users = new string[Singleton<FacebookManager> .Instance.Friends.Count];
        int index = 0;

        foreach ( FacebookFriend friend in Singleton<FacebookManager> .Instance.Friends )
        {
            users[index] = friend.FacebookId;
            index++;
        }

        Cloud.UpdateLevelsData( users );
    }
}
