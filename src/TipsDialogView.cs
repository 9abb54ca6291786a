using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Holds references to a tip dialog's text and confirm image for other code to fill.
/// </summary>
public class TipsDialogView : MonoBehaviour
{
	public Text  m_Content;
	public Image m_SureImg;

    // Start is called before the first frame update
    void Start()
    {
	    
    }

    // Update is called once per frame
    void Update()
    {
	    
    }
}
