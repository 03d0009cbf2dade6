/*
 * A load-game dialog that pulls its title and description boxes from the object pool once, in
 * init. On each wake-up it places them at the configured positions, and on hibernate it disables
 * them. The child boxes are handled before the base call on wake-up and also before the base call
 * on hibernate.
 */
using UnityEngine;

/// <summary>
/// This menu describe all elements of load menu
/// (Title, Desctiption, OK and Cancel buttons)
/// </summary>
public class MenuLoadGame : FadeableContainerComponent {
    public GameObject TitlePrefab;
    public GameObject DescriptionPrefab;

    private Container _titleBox;
    private Container _descriptionBox;

    public Vector2 TitlePosition;
    public Vector2 DescriptionPosition;

    public Vector2 OkButtonPosition;
    public Vector2 CancelButtonPosition;

    /// <summary>
    /// Either prefab may be left unset, and the matching box is then skipped in every later step.
    /// </summary>
    public override void Init_DontCallMeManually() {
        base.Init_DontCallMeManually();

        if (TitlePrefab != null) {
            _titleBox = ObjectPool.Get(TitlePrefab);
        }

        if (DescriptionPrefab != null) {
            _descriptionBox = ObjectPool.Get(DescriptionPrefab);
        }
    }

    public override void Hibernate_DontCallMeManually() {
        if (_titleBox != null) {
            _titleBox.Disable();
        }

        if (_descriptionBox != null) {
            _descriptionBox.Disable();
        }

        base.Hibernate_DontCallMeManually();
    }

    /// <summary>
    /// The boxes are woken relative to this transform before the base wake-up runs.
    /// </summary>
    public override void WakeUp_DontCallMeManually() {
        if (_titleBox != null) {
            _titleBox.WakeUp(myTransform, TitlePosition);
        }

        if (_descriptionBox != null) {
            _descriptionBox.WakeUp(myTransform, DescriptionPosition);
        }

        base.WakeUp_DontCallMeManually();
    }
}
