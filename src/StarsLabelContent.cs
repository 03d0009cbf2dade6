/*
 * Label showing the player's total star count beside a star icon. On wake it takes a text box and
 * an icon from the pool and places each at its serialized offset under this transform, then runs
 * the base wake. On hibernate it returns both to the pool and clears their references before the
 * base hibernate.
 */
using UnityEngine;
using System.Globalization;

public class StarsLabelContent : FadeableContainerComponent
{
    [SerializeField]
    private GameObject _textBoxPrefab;

    [SerializeField]
    private GameObject _iconStarsPrefab;

    [SerializeField]
    private Vector2 _textBoxOffset = Vector2.zero;

    [SerializeField]
    private Vector2 _iconOffset = Vector2.zero;

    private Container _textBox;
    private Container _starsIcon;

    public override void WakeUp_DontCallMeManually()
    {
        if (_textBoxPrefab != null)
        {
            _textBox = ObjectPool.Get(_textBoxPrefab);
            // Formatting with the invariant culture keeps the number the same regardless of the
            // device locale.
            _textBox.TextBox.Text = GamePlay.GameProgress.GetTotalStars().ToString(CultureInfo.InvariantCulture);
            _textBox.WakeUp(myTransform, (Vector3)_textBoxOffset);
        }

        if (_iconStarsPrefab != null)
        {
            _starsIcon = ObjectPool.Get(_iconStarsPrefab);
            _starsIcon.WakeUp(myTransform, (Vector3)_iconOffset);
        }
        
        base.WakeUp_DontCallMeManually();
    }

    public override void Hibernate_DontCallMeManually()
    {
        if (_textBox != null)
        {
            _textBox.ReturnToPool();
            _textBox = null;
        }

        if (_starsIcon != null)
        {
            _starsIcon.ReturnToPool();
            _starsIcon = null;
        }

        base.Hibernate_DontCallMeManually();
    }
}
