using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loading screen that grows its bar each frame, then opens the collect page and removes itself.
/// </summary>
public class LoadingView : ViewBase<LoadingView>
{

	public Image m_Fill;
	private bool   m_IsOver;
	private float  m_deltaTime;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
	    m_deltaTime += Time.deltaTime;
	    // The threshold scales with timeScale while deltaTime already does, so at timeScale 2 this
	    // waits 10 scaled seconds.
	    if (m_deltaTime >= 5f * Time.timeScale)
	    {
		    // Guard keeps the dialog from opening twice in the frame before Destroy takes effect.
		    if (!m_IsOver)
		    {
			    m_IsOver = true;

			    ControlsBase<PopDialogControl>.Instance.popSecPageDialog("Prefab/Collect/Collect");
			     Destroy(gameObject);
		    }
	    }
	    else
	    {
		    // The bar fills in step with the wait.
		    m_Fill.fillAmount = m_deltaTime / (5f * Time.timeScale);
	    }
    }
}
