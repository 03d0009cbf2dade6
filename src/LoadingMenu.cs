using UnityEngine;

public class LoadingMenu : MenuBase {

    // This goes on the menu class. 
    public GameObject[] commonPrefabs;
	public Texture theTexture;
	
    // And this goes on the menu script so that we can expose it to the inspector.
    public Vector2[]
        commonPositions;

    // We track instances wwith these guys. We could easily query them from whatever object we
    // Want to instantiate them in, with just a check for tag, but I like this better.
    private Container[] commonInstances;

    private AsyncOperation ao;

    // Use this for initialization
    public override void Init_DontCallMeManually()
    {
        base.Init_DontCallMeManually();

        EventManager.onBeforeLevelLoading += ShowLoading;
    }
	public override void Hibernate_DontCallMeManually ()
	{
        // Pooled instances go back to the pool before the base hibernates.
        destroyInstances(commonInstances);
		base.Hibernate_DontCallMeManually ();
	}
	protected override void PostWakeUp ()
	{
		base.PostWakeUp();

        instantiatePrefabs(commonPrefabs, commonPositions, out commonInstances);
        this.myTransform.position = new Vector3(Const.ScreenWidth * 0.5f, Const.ScreenHeight * 0.5f, 0);
	}
    private void instantiatePrefabs(GameObject[] prefabs, Vector2[] prefabPositions, out Container[] instances) 
    {
        instances = null;
        if (prefabs == null) { return; }
        if (prefabPositions == null) { return; }
        // Prefabs and positions are paired by index; on a length mismatch nothing is created.
        if (prefabs.Length != prefabPositions.Length) { return; }

        instances = new Container[prefabs.Length];

        for (int i = 0; i < instances.Length; i++) {
            Container instance;
            if (prefabs[i] != null) {
                instance = ObjectPool.Get(prefabs[i]);
                instance.WakeUp(new Vector3(prefabPositions[i].x, prefabPositions[i].y, 0));

                if ( instance.Button != null ) { // This only gets triggered if the instance has a button on it.
                    // Because we can have non-interactable buttons, or just plain art.
                    instance.Button.SetParentMenu(this);
                }
            } else {
                instance = null;
            }
            instances[i] = instance;
        }
    }

    private void destroyInstances(Container[] instances)
    {
        if (instances == null) { return; }
        for (int i = 0; i < instances.Length; i++) {
            if (instances[i] != null) {
                instances[i].ReturnToPool();
                instances[i] = null;
            }
        }
    }


    public override void Command(System.Collections.Hashtable args)
    {
    }

    void ShowLoading()
    {
        // Called before a level loads, so other menus are hidden while this screen draws.
        myGUI.HideAllMenus();
    }

	private void OnGUI()
	{
		// Draws a full-screen texture on every OnGUI call while this component is enabled.
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), theTexture);
	}
}
