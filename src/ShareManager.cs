/*
 * Builds share content for the native share sheet and logs an analytics event for each share.
 * ShareLevelSettleMent fills a level-result prefab, renders it off-screen and crops a PNG.
 * ShareImage captures the whole screen as a JPG, and ShareResourceImage shares a bundled image
 * that is copied to persistent storage once. Each path writes its image under
 * Application.persistentDataPath and passes it to ShareUtil.ShareNative, together with a URL from
 * composeShareUrl that encodes the platform and the share source.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each member's position is sent as the f value of the share URL (setting is 0, askfriend is 13),
/// so inserting or reordering members changes those numbers.
/// </summary>
public enum enShareType     //埋点专用
{
    setting,    //主页设置分享
    levelpass,  //通关页面分享
    levelgame,  //游戏中转盘分享
    levelHelp,  //游戏延时求助分享,
    loseview,   //失败界面游戏中的分享,
    wintimeline,//获胜时间轴分享
    reducebombtime, //减少炸弹时间求助界面的分享
    hinttruefasle, //提示两次确认是否观看视频界面的分享
    overnewlevelalert, //祝贺弹框分享
    overnewlevelalert_noyoutube, //祝贺弹框非热门游戏分享
    overDailyPuzzlealert, //日常连续关卡第15关的分享
    home_shareoff, //主页关闭按钮的分享
    challengeView, //挑战模式分享
    askfriend //展示中心求助分享
}


public class ShareManager : BaseMonoSingleton<ShareManager>
{
    public enum shareFrom
    {
        Share = 1,
        AskFriend = 2,//求助友
        InviteFrends = 3,//邀请好友
    }

    private const string SHARE_IMG_PATH = "share.png";

    private GameObject shareLevelGameObject=default;

    /// <summary>
    /// True once the share prefab has been loaded; InitializRes then skips loading.
    /// </summary>
    private bool isInitialized
    {
        get
        {
            return shareLevelGameObject != null;
        }
    }

    private static readonly string shareLevelPrefabPath = "View/FacebookShareView";

    private void InitializRes()
    {
        if (!isInitialized)
        {
            shareLevelGameObject = Resources.Load<GameObject>(shareLevelPrefabPath);

        }
    }


    public static void ShareLevelSettleMent(bool levelUp)
    {
        // Loads the prefab on first use, so Instantiate has a template.
        MonoSingleton<ShareManager>.Instance.InitializRes();


        var go = GameObject.Instantiate(MonoSingleton<ShareManager>.Instance.shareLevelGameObject);
        if (go != null)
        {

            var root = go.transform;
            var camera = root.Find("Camera").GetComponent<Camera>();
            var canvasRect = root.Find("Canvas").GetComponent<RectTransform>();
            // These child paths must match the prefab's hierarchy: if one is renamed, Find returns
            // null and GetComponent throws.
            var captureRect = root.Find("Canvas/Image").GetComponent<RectTransform>();
            var txtGameName = root.Find("Canvas/Image/txtGameName").GetComponent<Text>();
            var txtDiff = root.Find("Canvas/Image/txtDiff").GetComponent<Text>();

            txtGameName.text = LevelManager.gameName;
            // currentLevel is shown plus one, so index 0 displays LV 1; the \r\n puts difficulty
            // and level on separate lines.
            txtDiff.text = $"{LevelManager.getCurrentSection().difficulty}\r\nLV {LevelManager.currentLevel + 1}";

            var path = Path.Combine(Application.persistentDataPath, "levelsettlement_share.png");

            // Capture runs as a coroutine on the singleton so it can wait a frame after the texts
            // are set.
            MonoSingleton<ShareManager>.Instance.StartCoroutine(CaptureAndShare(go, camera, canvasRect.rect, captureRect.rect, path,GetShareText(enShareType.levelpass)));
        }
        Dictionary<string,object>parameters =new Dictionary<string, object>();
        
        parameters.Add("from",enShareType.levelpass.ToString());
        // The state records whether the level-up variant of the pass screen was shared.
        parameters.Add("state",levelUp?"lvup_levelpass":"normal_levelpass");
        PbAnalytics.LogAppEvent(enFirebase.share, parameters );
    }

    private static System.Collections.IEnumerator CaptureAndShare(GameObject gameObject, Camera camera,
        Rect canvasRect, Rect captureRect, string path, string shareText)
    {
        // Yielding a plain value waits one frame, giving the new UI a frame to lay out before
        // rendering.
        yield return 1;

        int canvasWidth = (int) canvasRect.width;
        int canvasHeight = (int) canvasRect.height;
        // The render texture matches the canvas size and has no depth buffer.
        RenderTexture renderTexture = new RenderTexture(canvasWidth, canvasHeight, 0);

        camera.targetTexture = renderTexture;
        camera.Render();
        RenderTexture.active = renderTexture;

        int width = (int) captureRect.width;
        int height = (int) captureRect.height;

        Texture2D texture = new Texture2D(width, height);

        // Reads the capture area centered in the canvas: with a 1080x1920 canvas and a 1000x1000
        // image, x is 40 and y is 460.
        int x = (canvasWidth - width) / 2;
        int y = (canvasHeight - height) / 2;
        texture.ReadPixels(new Rect(x,y,width,height) , 0, 0);
        texture.Apply();

        var bytes = texture.EncodeToPNG();
        Destroy(texture);
        // Unbinds the camera and the active render texture before destroying them, so later
        // renders go back to the screen.
        camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(renderTexture);

        File.WriteAllBytes(path, bytes);

        ShareUtil.ShareNative(shareText, path, composeShareUrl(enShareType.levelpass),string.Empty);


        // The instantiated prefab is destroyed only after the file has been written and sharing
        // has been started.
        Destroy(gameObject);
    }
    /// <summary>
    /// askfriend uses its own localized lead text and every other source shares one text; each is
    /// followed by a newline and that source's share URL.
    /// </summary>
    public static string GetShareText(enShareType enShareType)
    {
        switch (enShareType)
        {
            case enShareType.askfriend:
                
                return  $"{MultiUtils.GetString("str_Only10people")}{System.Environment.NewLine}{composeShareUrl(enShareType)}";
            default:
                return $"{MultiUtils.GetString("str_Ihavesolveda")}{System.Environment.NewLine}{composeShareUrl(enShareType)}";
        }

    }
    public static void ShareImage(string shareText, enShareType enShareType)
    {
        const enFirebase enFirebase = enFirebase.share;
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("from", enShareType.ToString());
        PbAnalytics.LogAppEvent(enFirebase, parameters);
        // The event is logged before the capture starts; the capture itself happens a frame later.
        MonoSingleton<ShareManager>.Instance.StartCoroutine(CaptureScreenshot( shareText));
    }

    public static void ShareResourceImage(string shareText,enShareType enShareType)
    {
        PbAnalytics.LogAppEvent(enFirebase.share, "from", enShareType.ToString());
        ShareUtil.ShareNative(shareText, getShareFilePath(SHARE_IMG_PATH), composeShareUrl(enShareType), string.Empty);
    }

    /// <summary>
    /// Copies the bundled share texture to persistent storage only when the file is missing, so an
    /// existing file is reused on later calls.
    /// </summary>
    static string getShareFilePath(string originPath)
    {
        var tex2 = Resources.Load<Texture2D>("share");
        var filePath = Path.Combine(Application.persistentDataPath, SHARE_IMG_PATH);
        if (!File.Exists(filePath))
        {
            var bytes2 = tex2.EncodeToPNG();
            File.WriteAllBytes(filePath, bytes2);
        }
        return filePath;
    }

    static System.Collections.IEnumerator CaptureScreenshot(string shareText)
    {
        // ReadPixels from the screen must run after rendering finishes, hence WaitForEndOfFrame.
        yield return new WaitForEndOfFrame();
        // RGB24 has no alpha, which matches the JPG encoding below.
        Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenShot.Apply();
        byte[] bytes = screenShot.EncodeToJPG();
        Destroy(screenShot);
        string filename = Application.persistentDataPath + "/level_share.jpg";
        System.IO.File.WriteAllBytes(filename, bytes);
        // The shared URL is built for askfriend here, whatever share type was passed to
        // ShareImage.
        ShareUtil.ShareNative(shareText, filename, composeShareUrl(enShareType.askfriend), string.Empty);
    }

    /// <summary>
    /// Example: levelpass on Android gives p=1&amp;f=1, and askfriend on iPhone gives p=2&amp;f=13.
    /// Every non-iPhone platform reports 1.
    /// </summary>
    public static string composeShareUrl(enShareType from)
    {
        string shareUrl =  ClientVersion.IsTestClient
            ? "http://test.puzzlehub.example/api/puzzlebox/link"
            : "http://www.puzzlehub.example/api/puzzlebox/link";

        int p = 1;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            p = 2;
        }

        var url = $"{shareUrl}?p={p}&f={(int) from}";

        return url;
    }
}
