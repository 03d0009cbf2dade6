/*
 * Menu base that owns one pooled robot hand. The hand is taken from the pool on wake, shown and
 * hidden with the menu, and returned on hibernate. Subclasses inherit this and supply Command.
 */
using System.Collections;

using UnityEngine;

public class MenuCleanRobotHand : MenuBase
{
    [SerializeField]
    private GameObject _robotHandPrefab;

    private Container _robotHand;

    public override void WakeUp_DontCallMeManually()
    {
        base.WakeUp_DontCallMeManually();

        if (_robotHandPrefab != null)
        {
            _robotHand = ObjectPool.Get(_robotHandPrefab);
            _robotHand.WakeUp(myTransform, Vector3.zero);

            // Links the hand's RobotHand component back to this menu.
            _robotHand.myGameObject.GetComponent<RobotHand>().ParentMenu = this;
        }
    }

    public override void Hibernate_DontCallMeManually()
    {
        if (_robotHand != null)
        {
            _robotHand.ReturnToPool();
            // Cleared so a second hibernate does not return the same hand to the pool twice.
            _robotHand = null;
        }

        base.Hibernate_DontCallMeManually();
    }

    protected override void OnMenuShow()
    {
        base.OnMenuShow();

        _robotHand.myGameObject.GetComponent<RobotHand>().Show();
    }

    protected override void OnMenuHide()
    {
        // The hand hides before the base teardown; on show, it is shown after the base call.
        _robotHand.myGameObject.GetComponent<RobotHand>().Hide();

        base.OnMenuHide();
    }
    
    public override void Command(Hashtable args)
    {
    }
}
