/// <summary>
/// Posts the saved screenshot with MenuScreenshot's edited text through the Twitter call.
/// </summary>
public class ScreenshotMenuTwitterButton : ButtonBase
{
    protected override void Action()
    {
        UtilityContainer.Instance.SocialManager.TwitterPostImage(MenuScreenshot.textToSend, Const.ScreenshotName, Strings.Get(530));
    }
}
