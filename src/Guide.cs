using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Looping guide hint: the hand pulses, then the circle resets and expands while fading out,
/// until the hint is destroyed.
/// </summary>
public class Guide : MonoBehaviour
{
    public Image m_Hand;
    public Image m_Circle;
    // Start is called before the first frame update
    void Start()
    {
	    DOTween.Sequence().Append(m_Hand.transform.DOScale(new Vector3(1.3f, 1.3f), 0.75f * Time.timeScale))
		                .Append(m_Hand.transform.DOScale(new Vector3(1, 1), 0.6f * Time.timeScale))
		                .AppendCallback(() =>
		                                {
			                                // The circle restarts from zero scale and full alpha
			                                // each loop; its own tweens run outside the sequence,
			                                // so they overlap the next hand pulse.
			                                m_Circle.transform.localScale = Vector3.zero;
			                                m_Circle.DOFade(1, 0 * Time.timeScale);
			                                m_Circle.transform.DOScale(new Vector3(1.25f, 1.25f), 0.75f * Time.timeScale);
			                                m_Circle.DOFade(0, 1.35f * Time.timeScale);
		                                })
		                .SetLoops(-1).SetLink(gameObject);
    }

  
    // Update is called once per frame
    void Update()
    {
	    
    }
}
