/*
 * Destroys its object at start unless its label language matches the current Strings.Language.
 */
using UnityEngine;

public class PurchaseLabelHider : MonoBehaviour
{

    [SerializeField]
    private Lang LabelLanguage;

	// Use this for initialization
	void Start () {
        if (LabelLanguage != Strings.Language)
        {
            Destroy(gameObject);
        }
	}
}
