/*
 * Loading overlay shown while a reward video is fetched; its image spins until the view exits and
 * destroys itself.
 */
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class VideoLoadingView : BaseView
{
	/// <summary>
	/// Number of one-second readiness polls the unlock popups make before giving up.
	/// </summary>
	public static int LOADING_TIMEOUT = 10;
	public Image loadingImage;
	VideoLoadingContext mContext;

	public override void OnEnter(BaseContext context)
	{
        mContext = (VideoLoadingContext)context;
		base.OnEnter(context);
		initUI();
	}

	public override void OnExit(BaseContext context)
	{
		base.OnExit(context);
		Destroy(gameObject);
	}

	void initUI()
	{
		loadingImage.transform.DORotate(new Vector3(0, 0, 360f), 2, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
	}

	public void OnClose()
	{
		// Without a callback the close button does nothing; with one, the overlay is popped before
		// the callback runs.
		if(mContext.onVideClosed != null)
		{
			Singleton<ContextManager>.Instance.Pop(UIType.VideoLoadingView, true);
			mContext.onVideClosed();
		}
	}
}
