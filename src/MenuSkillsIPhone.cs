/*
 * Builds its skills content on show. It takes a fadeable block from the pool, scales itself by
 * _scale and fades the block in from zero over _contentFadeTime. On hide it fades the block out
 * over one second and returns it after that second. Escape leaves for missions or planets
 * according to MenuSkills.Preceeder.
 */
using System.Collections;
using UnityEngine;

public class MenuSkillsIPhone : MenuBase
{
    [SerializeField]
    private GameObject _menuSkillsContentPrefab;

    private Container _menuSkillsContent;

    [SerializeField] 
    private float _contentFadeTime = 2f;

    [SerializeField] 
    private float _scale = 0.77f;

    protected override void OnMenuShow()
    {
        base.OnMenuShow();
        _menuSkillsContent = ObjectPool.Get(_menuSkillsContentPrefab);
        _menuSkillsContent.WakeUp(myTransform, new Vector3(695, 525, 0));

        var menuSkillsContentComponent = _menuSkillsContent.myGameObject.GetComponent<FadeableContainerComponent>();

        myTransform.localScale = Vector3.one*_scale;
        Const.ScaleChildren(1, myTransform, myTransform);

        // The zero-time fade to 0 makes every show start from invisible, even with a reused block.
        menuSkillsContentComponent.Fade(0, 0);
        menuSkillsContentComponent.Fade(1, _contentFadeTime);
    }

    protected override void OnMenuHide()
    {
        // Hide expects a prior show, since _menuSkillsContent is used without a null check.
        var menuSkillsContentComponent = _menuSkillsContent.myGameObject.GetComponent<FadeableContainerComponent>();

        menuSkillsContentComponent.Fade(0, 1);

        // The block is passed in, so the delayed return acts on this block even if a later show
        // replaces the field.
        StartCoroutine(Hide(_menuSkillsContent, 1));

        base.OnMenuHide();
        // Done saves before the menu hides; leaving any other way drops the changes.
        GamePlay.LoadSkills();
    }

    IEnumerator Hide(Container content, float delay)
    {
        yield return new WaitForSeconds(delay);
        content.ReturnToPool();
        // A show within that second has already taken a new content block, which stays.
        if (_menuSkillsContent == content)
        {
            _menuSkillsContent = null;
        }
    }

    public override void Command(Hashtable args)
    {
    }

    void Update()
    {
        if (myGUI.IsActiveMenu("MenuSkills"))
        {
            Debug.Log("SKILLS UPDATE");
            if (Input.GetKeyDown(KeyCode.Escape))
            {

                myGUI.HideMenu("MenuSkills");

                if (MenuSkills.Preceeder == MenuSkillsPreceeder.Mission || MenuSkills.Preceeder == MenuSkillsPreceeder.Game)
                {
                    myGUI.ShowMenu("MenuMissions");
                }
                else
                {
                    myGUI.ShowMenu("MenuPlanets");
                }
            }
        }
    }
}
