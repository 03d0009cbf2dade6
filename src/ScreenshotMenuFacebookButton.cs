/// <summary>
/// Posts the saved screenshot with MenuScreenshot's edited text through the Facebook call.
/// </summary>
public class ScreenshotMenuFacebookButton : ButtonBase
{
    protected override void Action()
    {
        UtilityContainer.Instance.SocialManager.FacebookPostImage(MenuScreenshot.textToSend, Const.ScreenshotName, Strings.Get(530));
    }
}
