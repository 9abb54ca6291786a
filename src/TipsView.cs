/*
 * Shows a short-lived tip: it scales to full size on start. Once about a second of frame time has
 * added up, it fades its image and its "content" text over 0.3 s and then destroys itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TipsView : MonoBehaviour
{
	private float m_DeltaTime;
	private bool  m_isDestroy;
    // Start is called before the first frame update
    void Start()
    {
	    transform.DOScale(Vector3.one, 0.1f * Time.timeScale);
    }

    // Update is called once per frame
    void Update()
    {
	    m_DeltaTime += Time.deltaTime;
	    if (m_DeltaTime >= 1)
	    {
		    // The flag starts the fade only once, while Update keeps running until the destroy.
		    if (!m_isDestroy)
		    {
			    m_isDestroy = true;
			    DOTween.Sequence()
					    .AppendCallback(() =>
					                    {
						                    GetComponent<Image>().DOFade(0, 0.3f * Time.timeScale);
						                    transform.Find("content").GetComponent<Text>().DOFade(0, 0.3f * Time.timeScale);
                                    })
					    .AppendInterval(0.3f * Time.timeScale)
					    .AppendCallback(() =>
					                    {
						                    Destroy(gameObject);
                                    });
		    }
	    }
    }
}
