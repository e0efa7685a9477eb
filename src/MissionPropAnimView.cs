/*
 * Plays a one-shot reward popup. OnEnter takes the sprite and callback from its
 * MissionPropAnimContext and starts a DOTween sequence on the image and description. When the
 * sequence completes, it restores the original state, runs the callback and pops its own view, and
 * OnExit then destroys the object.
 */
using DG.Tweening;
using Pelvavik;
using UnityEngine;


public class MissionPropAnimView : BaseView
{


	public GameObject panelOneSprite;
	public StatuImage oneSprite;
	public GameObject oneSpriteStartPos;
	public GameObject oneSpriteEndPos;
	public UnityEngine.UI.Text oneSpriteDes;
	public UnityEngine.UI.Image oneSpriteImage;

	
	private MissionPropAnimContext missionPropAnimContext;
	
	public override void OnEnter (BaseContext context)
	{
		base.OnEnter (context);
		missionPropAnimContext = (MissionPropAnimContext)context;
		init ();
	}

	public override void OnExit (BaseContext context)
	{
		base.OnExit (context);
		Destroy (gameObject);
	}
	
	public void init(){
		doOneSpriteAnim (missionPropAnimContext.sprite, missionPropAnimContext.onComplete);
	}
	

	
	protected void doOneSpriteAnim(Sprite sprite,System.Action onComplete){
		
		panelOneSprite.SetActive(true);
		
		float timeDown = 0.25f;
		float stayTime = 2f;
		float upDown = 0.25f;
		
		Vector3 imageOldPos = oneSpriteImage.transform.position;
		Vector3 desOldPos = oneSpriteDes.transform.position;
		
		Color imageOldColor = oneSpriteImage.color;
		Color desOldColor = oneSpriteDes.color;
		
		Sequence seq = DOTween.Sequence ();
		// Timeline: the image jumps in place and the description scales up over the first 0.25 s.
		// Both then hold for 2 s. From 2.25 s, both rise to the end position and fade out over
		// 0.25 s.
		seq.Append (oneSpriteImage.transform.DOJump (imageOldPos, 1, 1, timeDown))
			.AppendInterval (stayTime)
			.Append (oneSpriteImage.DOFade (0, upDown))
			.Insert (timeDown + stayTime, oneSpriteImage.transform.DOMoveY (oneSpriteEndPos.transform.position.y, upDown))
			
			.Insert (0f, oneSpriteDes.transform.DOScale (Vector3.one, timeDown))
			.Insert (timeDown + stayTime, oneSpriteDes.transform.DOMoveY (oneSpriteEndPos.transform.position.y-(imageOldPos.y-desOldPos.y), upDown))
			
			.Insert (timeDown + stayTime, oneSpriteDes.DOFade (0, upDown))
			.OnStart (() => {
			oneSpriteImage.enabled = true;
			oneSpriteImage.sprite = sprite;
			oneSpriteImage.SetNativeSize();

			// Starting at zero scale lets the scale tween grow the description from nothing.
			oneSpriteDes.transform.localScale = Vector3.zero;
			AudioManager.PlayOneShot(eAudioId.get_tool_reward);
		})
			.OnComplete (() => {
			
			// Positions and colors are restored because the tweens moved and faded them. With the
			// image at y 100, the description at 60 and the end at 300, the description was sent
			// to 260, keeping the 40 gap.
			oneSpriteImage.transform.position = imageOldPos;
			oneSpriteDes.transform.position = desOldPos;
			
			oneSpriteImage.color = imageOldColor;
			oneSpriteDes.color = desOldColor;
			
			oneSpriteDes.transform.localScale = Vector3.zero;
			
			panelOneSprite.SetActive(false);
			
			onComplete();
			
			Singleton<ContextManager>.Instance.Pop(UIType.MissionPropAnimView, true);
		});
		
	}
	


}
