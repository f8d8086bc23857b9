/*
 * Fills a sibling UILabel with the query system's text for textKey, or with textKey itself when no
 * entry exists. SetText runs whenever the query system invokes setTextCallback, which OnEnable
 * subscribes to.
 */
using UnityEngine;

/*******************************************************
 * 
 *  set UILabel from Query table by GUI label key
 * 
 * *****************************************************/
public class NestUILabel : MonoBehaviour
{   //field
    [SerializeField]
    private string textKey;
    
    //methods
    void OnEnable()
    {
        MuseSingleton<QuerySystem>.Instance.setTextCallback += SetText;
    }

    public void SetText()
    {
        UILabel label = GetComponent<UILabel>();
        if (null == label)
        {
            return;
        }

        string text = string.Empty;
		bool hasText = MuseSingleton<QuerySystem>.Instance.AllTextsProxy(textKey, out text);
		
		text = hasText ? text:textKey;
		label.Text = text;
    }
}
