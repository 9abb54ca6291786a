/*
 * Turns a gift box into a one-shot opener: ClickGift shakes the box for 1 × Time.timeScale
 * seconds, then plays a sound, spawns an opening effect at the box's spot under the same parent,
 * and destroys the box.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Gift : MonoBehaviour
{
    public int m_CarId;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
		
    }

    public void ClickGift(){
	    // Turning raycasts off blocks a second click from starting another shake and sequence.
	    GetComponent<Image>().raycastTarget = false;
		transform.DOShakePosition(1f * Time.timeScale, new Vector3(10f, 10f), 10).SetEase(Ease.Linear);
	    DOTween.Sequence()
				    .AppendInterval(1f * Time.timeScale)
				    .AppendCallback(() =>
				                    {
					                    AudioManager.PlayEffectAudio("lvup");
					                    var effect = Instantiate(ResourcesLoad.Load<GameObject>("Prefab/Effect/Box_Open_Effect_01"));
					                    effect.transform.SetParent(transform.parent, false);
					                    effect.transform.localPosition = transform.localPosition;
					                    Destroy(gameObject);
                                    });
    }
}
