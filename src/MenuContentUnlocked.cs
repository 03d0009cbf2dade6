/*
 * Pop-up listing the content unlocked by the last game. Command takes the star count and asks the
 * game progress which items it unlocked. It then builds text: first the items on the last visited
 * planet, then one block for each other planet, headed by that planet's bonus title. The boxes are
 * pooled at init, placed on wake and disabled on hibernate; the OK button only hides the menu.
 */
using System.Text;
using System.Linq;
using System.Collections;

using UnityEngine;

public class ButtonContentOk : ButtonBase
{
    protected override void Action()
    {
        parentMenu.Hide();
    }
}

public class MenuContentUnlocked : MenuBase
{
    public GameObject TitlePrefab;
    public GameObject DescriptionPrefab;

    private Container _titleBox;
    private Container _descriptionBox;

    /// <summary>
    /// Makes Command build the text at most once per init; Init resets it.
    /// </summary>
    private bool _alreadyDisplayed = false;

    public Vector2 TitlePosition;
    public Vector2 DescriptionPosition;
    public Vector2 OkButtonPosition;

    public override void Init_DontCallMeManually()
    {
        base.Init_DontCallMeManually();

        _alreadyDisplayed = false;

        if (TitlePrefab != null)
        {
            _titleBox = ObjectPool.Get(TitlePrefab);
            _titleBox.myTransform.parent = myTransform;
        }

        if (DescriptionPrefab != null)
        {
            _descriptionBox = ObjectPool.Get(DescriptionPrefab);
            _descriptionBox.myTransform.parent = myTransform;
        }
    }

    public override void Hibernate_DontCallMeManually()
    {
        if (_titleBox != null)
        {
            _titleBox.Disable();
        }

        if (_descriptionBox != null)
        {
            _descriptionBox.Disable();
        }

        base.Hibernate_DontCallMeManually();
    }

    /// <summary>
    /// Empty override, so hiding runs none of the base class hide steps.
    /// </summary>
    protected override void OnMenuHide()
    {

    }

    protected override void PostWakeUp()
    {
        base.PostWakeUp();

        if (_titleBox != null)
        {
            _titleBox.WakeUp(TitlePosition);
        }

        if (_descriptionBox != null)
        {
            _descriptionBox.WakeUp(DescriptionPosition);
        }

        buttons[0].WakeUp(OkButtonPosition);

        SoundManager.instance.speech.PlayWithDelay(SoundTrack.Menu_ContentUnlocked, 1.5f);
    }

    public override void Command(Hashtable args)
    {
        if (_alreadyDisplayed)
            return;

        _alreadyDisplayed = true;

        // args must hold a boxed int under LastStarsCount, or the cast throws.
        var starsCountLastGame = (int)args["LastStarsCount"];

        var unlockedContentIds = GamePlay.GameProgress.CheckForUnlockedContent(starsCountLastGame);

        string thisPlanetUnlocked = string.Empty;

        // Example: items A and B on the current planet give the header string, a newline, then "A,
        // B".
        if (unlockedContentIds.Where(x => x.planet == GamePlay.LastVisitedPlanet).Any())
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(Strings.Get(Const.StringIdCurrentPlanetUnlock));
            stringBuilder.Append(Strings.NewLineSymbol);

            // The fold joins titles with ", ": the first title goes in bare, and each later title
            // is prefixed with a comma.
            stringBuilder.Append(unlockedContentIds.Where(x => x.planet == GamePlay.LastVisitedPlanet).Aggregate(string.Empty, (x, y) =>
                x = x + (string.IsNullOrEmpty(x) ? Strings.Get(y.title_string_id) : string.Format(", {0}", Strings.Get(y.title_string_id)))));

            thisPlanetUnlocked = stringBuilder.ToString();
        }

        // Grouping by planet yields one block for each other planet, in the order the planets
        // first appear.
        var groups = unlockedContentIds.Where(x => x.planet != GamePlay.LastVisitedPlanet).GroupBy(x => x.planet);

        foreach (var group in groups)
        {
            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append(string.Format(Strings.Get(Const.StringIdNextPlanetUnlock), Strings.Get(GameSettings.settings.system.planetbonus_list.FirstOrDefault(x => x.planet == group.Key).title_string_id)));
            stringBuilder.Append(Strings.NewLineSymbol);

            stringBuilder.Append(group.Aggregate(string.Empty, (x, y) => 
                x = x + (string.IsNullOrEmpty(x) ? Strings.Get(y.title_string_id) : string.Format(", {0}", Strings.Get(y.title_string_id)))));

            // Every block is prefixed with "\n", so when the current planet has no items the text
            // begins with a newline.
            thisPlanetUnlocked = thisPlanetUnlocked + "\n" + stringBuilder.ToString();
        }
        
        _descriptionBox.TextBox.Text = thisPlanetUnlocked;
        _descriptionBox.TextBox.UpdateText();
    }
}
