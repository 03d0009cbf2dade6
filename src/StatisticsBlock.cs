/*
 * Shows end-of-mission statistics while woken: a caption, rows of key and value text for kills,
 * units that reached the base, money earned and, when known, the favourite tower, plus three star
 * icons drawn from the earned star count. Every part comes from the pool in show on wake-up and
 * goes back in hide on hibernate. Key boxes get empty text and a string ID; value boxes get
 * literal text and ID -1.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatisticsBlock : ContainerComponent
{
    public GameObject captionPrefab;
    public GameObject keyPrefab;
    public GameObject valuePrefab;
    public GameObject starsIconPrefab;
    public GameObject starsFadedIconPrefab;

    public Vector2 captionPosition = Vector2.zero;
    public Vector2 keyPosition = Vector2.zero;
    public Vector2 valuePosition = Vector2.zero;
    /// <summary>
    /// Row n sits at the key or value position plus n times this offset, so rows 0 to 3 are evenly
    /// spaced.
    /// </summary>
    public Vector2 rowOffset = Vector2.zero;

    /// <summary>
    /// Centre of the three star icons; the outer two are spread around it.
    /// </summary>
    public Vector2 StarsInitialPosition = Vector2.zero;


    Container caption;

    Container unitsKilledKey;
    Container unitsKilledValue;

    Container unitsMissedKey;
    Container unitsMissedValue;

    Container moneyEarnedKey;
    Container moneyEarnedValue;


    Container favoriteTowerKey;
    Container favoriteTowerValue;


    /// <summary>
    /// Three slots, full icons first and faded ones after.
    /// </summary>
    Container[] starIcons;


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

        // Rows and stars need both key and value prefabs; without them only the caption shows and
        // no stars are made.
        if (keyPrefab != null && valuePrefab != null)
        {
            unitsKilledKey = ObjectPool.Get(keyPrefab);
            unitsKilledKey.WakeUp(myTransform, new Vector3(keyPosition.x, keyPosition.y, 0));
            if (unitsKilledKey.TextBox != null)
            {
                // Each box is woken before its text is set, and UpdateText runs after both text
                // and ID are assigned.
                unitsKilledKey.TextBox.Text = string.Empty;
                unitsKilledKey.TextBox.StringID = 61;
                unitsKilledKey.TextBox.UpdateText();
            }
            unitsKilledValue = ObjectPool.Get(valuePrefab);
            unitsKilledValue.WakeUp(myTransform, new Vector3(valuePosition.x, valuePosition.y, 0));
            if (unitsKilledValue.TextBox != null)
            {
                unitsKilledValue.TextBox.Text = GamePlay.GameStatistics.missionStatistics.getTotalUnitKillCount().ToString(System.Globalization.CultureInfo.InvariantCulture);
                unitsKilledValue.TextBox.StringID = -1;
                unitsKilledValue.TextBox.UpdateText();
            }

            unitsMissedKey = ObjectPool.Get(keyPrefab);
            unitsMissedKey.WakeUp(myTransform, new Vector3(keyPosition.x + rowOffset.x, keyPosition.y + rowOffset.y, 0));
            if (unitsMissedKey.TextBox != null)
            {
                unitsMissedKey.TextBox.Text = string.Empty;
                unitsMissedKey.TextBox.StringID = 62;
                unitsMissedKey.TextBox.UpdateText();
            }
            unitsMissedValue = ObjectPool.Get(valuePrefab);
            unitsMissedValue.WakeUp(myTransform, new Vector3(valuePosition.x + rowOffset.x, valuePosition.y + rowOffset.y, 0));
            if (unitsMissedValue.TextBox != null)
            {
                unitsMissedValue.TextBox.Text = GamePlay.GameStatistics.missionStatistics.getTotalUnitEnterBaseCount().ToString(System.Globalization.CultureInfo.InvariantCulture);
                unitsMissedValue.TextBox.StringID = -1;
                unitsMissedValue.TextBox.UpdateText();
            }

            moneyEarnedKey = ObjectPool.Get(keyPrefab);
            moneyEarnedKey.WakeUp(myTransform, new Vector3(keyPosition.x + rowOffset.x * 2, keyPosition.y + rowOffset.y * 2, 0));
            if (moneyEarnedKey.TextBox != null)
            {
                moneyEarnedKey.TextBox.Text = string.Empty;
                moneyEarnedKey.TextBox.StringID = 63;
                moneyEarnedKey.TextBox.UpdateText();
            }
            moneyEarnedValue = ObjectPool.Get(valuePrefab);
            moneyEarnedValue.WakeUp(myTransform, new Vector3(valuePosition.x + rowOffset.x * 2, valuePosition.y + rowOffset.y * 2, 0));
            if (moneyEarnedValue.TextBox != null)
            {
                // The money deposit is truncated toward zero, e.g. 1234.9 shows as 1234.
                moneyEarnedValue.TextBox.Text = ((int)GamePlay.GameStatistics.missionStatistics.moneyDeposit).ToString(System.Globalization.CultureInfo.InvariantCulture);
                moneyEarnedValue.TextBox.StringID = -1;
                moneyEarnedValue.TextBox.UpdateText();
            }

            // With a star count of 2, icons 0 and 1 are full and icon 2 is faded; a count of 3 or
            // more fills all three, and 0 or less fades all three.
            int starsCount = GamePlay.CalculateStars();
            starIcons = new Container[3];
            // Icons are spaced 6 units apart beyond their width.
            List<Vector3> iconsPositions = CalculateIconsPositions(StarsInitialPosition, 6f);
            for (int i = 0; i < 3; i++)
            {
                if (starsCount > i)
                {
                    starIcons[i] = ObjectPool.Get(starsIconPrefab);
                    starIcons[i].WakeUp(myTransform, iconsPositions[i]);
                }
                else
                {
                    starIcons[i] = ObjectPool.Get(starsFadedIconPrefab);
                    starIcons[i].WakeUp(myTransform, iconsPositions[i]);
                }
            }

            XmlTagsUnitType favoriteTower = GamePlay.GameStatistics.missionStatistics.getFavoriteTower();
            // The favourite tower row is made only for a known tower type; otherwise both fields
            // stay null.
            if (favoriteTower != XmlTagsUnitType.unknown)
            {
                favoriteTowerKey = ObjectPool.Get(keyPrefab);
                favoriteTowerKey.WakeUp(myTransform, new Vector3(keyPosition.x + rowOffset.x * 3, keyPosition.y + rowOffset.y * 3, 0));
                if (favoriteTowerKey.TextBox != null)
                {
                    favoriteTowerKey.TextBox.Text = string.Empty;
                    favoriteTowerKey.TextBox.StringID = 64;
                    favoriteTowerKey.TextBox.UpdateText();
                }
                favoriteTowerValue = ObjectPool.Get(valuePrefab);
                favoriteTowerValue.WakeUp(myTransform, new Vector3(valuePosition.x + rowOffset.x * 3, valuePosition.y + rowOffset.y * 3, 0));
                if (favoriteTowerValue.TextBox != null)
                {
                    favoriteTowerValue.TextBox.Text = string.Empty;
                    // The value shows the tower's title through its string ID from the parsed
                    // building list.
                    favoriteTowerValue.TextBox.StringID = GameSettings.settings.parsed_building_list[favoriteTower].title_string_id;
                    favoriteTowerValue.TextBox.UpdateText();
                }
            }
        }
    }

    /// <summary>
    /// Returns what show took; a caption, key or value prefab missing at show left its fields null.
    /// </summary>
    private void hide()
    {
        if (caption != null)
            caption.ReturnToPool();
        // Show takes the six row boxes together, so checking the first one covers all six.
        if (unitsKilledKey != null)
        {
            unitsKilledKey.ReturnToPool();
            unitsKilledValue.ReturnToPool();
            unitsMissedKey.ReturnToPool();
            unitsMissedValue.ReturnToPool();
            moneyEarnedKey.ReturnToPool();
            moneyEarnedValue.ReturnToPool();
        }


        // Set back to null, so a later mission without a favourite tower does not return these
        // again while others use them.
        if (favoriteTowerKey != null)
            favoriteTowerKey.ReturnToPool();
        if (favoriteTowerValue != null)
            favoriteTowerValue.ReturnToPool();
        favoriteTowerKey = null;
        favoriteTowerValue = null;

        // Show fills each of the three slots, so every entry can be returned.
        if (starIcons != null)
            foreach (var starIcon in starIcons)
                starIcon.ReturnToPool();

    }

    /// <summary>
    /// Places three icons in a row centred on the start point: left at x - width - margin, middle
    /// at x, right at x + width + margin, all at the start's y with z 0. E.g. x 100, width 40 and
    /// margin 6 give 54, 100 and 146.
    /// </summary>
    private List<Vector3> CalculateIconsPositions(Vector3 initialPosition, float iconMargin)
    {
        List<Vector3> result = new List<Vector3>();
        // The width comes from the full star prefab's UV rectangle and is used for the faded icons
        // too.
        float iconWidth = starsIconPrefab.GetComponent<ImageObject>().UvCoordinates.width;
        float iconYCoordinate = initialPosition.y;
        float iconXCoordinate = initialPosition.x;
        result.Add(new Vector3(iconXCoordinate - iconWidth - iconMargin, iconYCoordinate, 0));
        result.Add(new Vector3(iconXCoordinate, iconYCoordinate, 0));
        result.Add(new Vector3(iconXCoordinate + iconWidth + iconMargin, iconYCoordinate, 0));
        return result;
    }
}
