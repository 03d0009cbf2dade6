/*
 * Shows the mission score breakdown while woken: a caption, a key column and one text of values
 * built from the game's scores and the chosen difficulty. All of these come from the pool on
 * wake-up and go back on hibernate.
 */
using System.Linq;
using UnityEngine;

public class ScoresBlock : ContainerComponent
{
    public GameObject captionPrefab;
    public GameObject keyPrefab;
    public GameObject valuePrefab;

    public Vector2 captionPosition = Vector2.zero;
    public Vector2 keyPosition = Vector2.zero;
    public Vector2 valuePosition = Vector2.zero;

    Container caption;
    Container key;
    Container value;


    public override void Init_DontCallMeManually()
    {
    }

    public override void WakeUp_DontCallMeManually()
    {
        show();
    }

    public override void Hibernate_DontCallMeManually()
    {
        hide();
    }

    private void show()
    {
        if (captionPrefab != null)
        {
            caption = ObjectPool.Get(captionPrefab);
            caption.WakeUp(myTransform, new Vector3(captionPosition.x, captionPosition.y, 0));
        }

        // Keys and values appear only together; without either prefab only the caption shows.
        if (keyPrefab != null && valuePrefab != null)
        {
            float tempValue = 0;
            float totalValue = 0;

            // The multiplier is one plus the matching difficulty's score_multiplier, e.g. 0.5
            // gives 1.5; First throws if no entry matches the selected difficulty.
            float difficultMultiplier = 1f + GameSettings.settings.difficulty_list.First(x => x.value == GamePlay.SelectedDifficult).score_multiplier;

            key = ObjectPool.Get(keyPrefab);
            key.WakeUp(myTransform, new Vector3(keyPosition.x, keyPosition.y, 0));

            value = ObjectPool.Get(valuePrefab);
            // The parameter list is reset to empty before the full text is assigned.
            value.TextBox.TextParamList = new System.Collections.Generic.List<string>();

            string displayText = string.Empty;

            // Each row is truncated to int for display, but the total adds the untruncated floats.
            tempValue = GamePlay.GameScores.getUnitScores();
            totalValue += tempValue;
            displayText += ((int)tempValue).ToString(System.Globalization.CultureInfo.InvariantCulture);
            displayText += "\n";

            tempValue = GamePlay.GameScores.getMoneyScores();
            totalValue += tempValue;
            displayText += ((int)tempValue).ToString(System.Globalization.CultureInfo.InvariantCulture);
            displayText += "\n";

            tempValue = GamePlay.GameScores.getTechScores();
            totalValue += tempValue;
            displayText += ((int)tempValue).ToString(System.Globalization.CultureInfo.InvariantCulture);
            displayText += "\n";

            tempValue = GamePlay.GameScores.getRankScores();
            totalValue += tempValue;
            displayText += ((int)tempValue).ToString(System.Globalization.CultureInfo.InvariantCulture);
            displayText += "\n";

            // The multiplier row keeps two decimals.
            displayText += string.Format("{0:0.00}", difficultMultiplier);
            displayText += "\n";

            // Example: unit 120.7, money 50, tech 30, rank 10 and multiplier 1.5 show 120, 50, 30,
            // 10, 1.50 and a total of int(210.7 * 1.5) = 316.
            totalValue *= difficultMultiplier;
            displayText += ((int)totalValue).ToString(System.Globalization.CultureInfo.InvariantCulture);

            value.TextBox.Text = displayText;
            // The text is in place before the value box wakes up.
            value.WakeUp(myTransform, new Vector3(valuePosition.x, valuePosition.y, 0));
        }

    }

    /// <summary>
    /// Returns what show took; a prefab missing at show left its field null.
    /// </summary>
    private void hide()
    {
        if (caption != null)
        {
            caption.ReturnToPool();
            caption = null;
        }
        if (key != null)
        {
            key.ReturnToPool();
            key = null;
        }
        if (value != null)
        {
            value.ReturnToPool();
            value = null;
        }
    }
}
