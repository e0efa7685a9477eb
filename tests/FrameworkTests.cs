using System;
using System.Collections.Generic;
using System.IO;
using Pelvavik;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Rules of the project's framework: the UI stack, UI events, prefs, singletons, strings.</summary>
[Collection("Engine")]
public class FrameworkTests : IDisposable
{
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "h4fw-" + Guid.NewGuid().ToString("N"));

    public FrameworkTests()
    {
        Host.Reset(dataPath);
        UIManager.Create();
        ContextManager.Create();
        HUIEventManager.Create();
        RecordingView.Log.Clear();
    }

    public void Dispose()
    {
        Host.Prefabs.Remove("View/MissionView");
        Host.Prefabs.Remove("View/LevelSelectView");
        Host.Prefabs.Remove("View/DiscountView");
        Directory.Delete(dataPath, true);
    }

    /// <summary>A view prefab's script that records the hooks the stack calls on it.</summary>
    public class RecordingView : BaseView
    {
        public static readonly List<string> Log = new List<string>();

        public override void OnEnter(BaseContext context)
        {
            Log.Add(name + ".Enter" + (this.context == context ? "" : " without its context"));
            base.OnEnter(context);
        }

        public override void OnPause(BaseContext context) { Log.Add(name + ".Pause"); }

        public override void OnResume(BaseContext context) { Log.Add(name + ".Resume"); }

        public override void OnExit(BaseContext context)
        {
            Log.Add(name + ".Exit");
            base.OnExit(context);
        }
    }

    public class RecordingAnimateView : AnimateView
    {
        public bool entered, exited;

        protected override void OnEnterAnimateEnd(BaseContext context) { entered = true; }

        protected override void OnExitAnimateEnd(BaseContext context)
        {
            exited = true;
            SetActive(false);
        }
    }

    [Fact]
    public void PushPausesTheTopViewAndPopResumesIt()
    {
        Host.Prefabs["View/MissionView"] = go => go.AddComponent<RecordingView>();
        Host.Prefabs["View/LevelSelectView"] = go => go.AddComponent<RecordingView>();
        var levels = new LevelSelectContext();

        ContextManager.Instance.Push(new MissionContext());
        ContextManager.Instance.Push(levels);
        Assert.True(ContextManager.Instance.IsTargetContext(new LevelSelectContext()));
        ContextManager.Instance.Pop(UIType.LevelSelectView, true);

        Assert.Equal(new[] { "MissionView.Enter", "MissionView.Pause", "LevelSelectView.Enter", "LevelSelectView.Exit", "MissionView.Resume" }, RecordingView.Log);
        Assert.True(ContextManager.Instance.IsTargetContext(new MissionContext()));
        Assert.Same(levels, ContextManager.Instance.GetPopPreContext());
        Assert.False(UIManager.Instance.GetSingleUI(UIType.LevelSelectView).activeSelf);
        Assert.True(UIManager.Instance.GetSingleUI(UIType.MissionView).activeSelf);
    }

    [Fact]
    public void PopAllExitsEveryViewButTheKeptOnes()
    {
        Host.Prefabs["View/MissionView"] = go => go.AddComponent<RecordingView>();
        Host.Prefabs["View/LevelSelectView"] = go => go.AddComponent<RecordingView>();
        ContextManager.Instance.Push(new MissionContext());
        ContextManager.Instance.Push(new LevelSelectContext());

        ContextManager.Instance.PopAll(new List<UIType> { UIType.MissionView });

        Assert.Equal("LevelSelectView.Exit", RecordingView.Log[RecordingView.Log.Count - 1]);
        Assert.True(ContextManager.Instance.IsTargetContext(new MissionContext()));
        ContextManager.Instance.PopAll();
        Assert.Equal("MissionView.Exit", RecordingView.Log[RecordingView.Log.Count - 1]);
        Assert.False(ContextManager.Instance.IsTargetContext(new MissionContext()));
    }

    [Fact]
    public void AViewTypeWithoutAClassIsAnError()
    {
        Assert.Throws<InvalidOperationException>(() => ContextManager.Instance.Push(new NewFeaturesContext()));
        Assert.Null(UIManager.Instance.GetSingleUI(UIType.NewFeaturesView, false));
    }

    [Fact]
    public void AnimatedViewEndsItsEnterAndExitAfterTheClip()
    {
        Host.Prefabs["View/DiscountView"] = go => go.AddComponent<RecordingAnimateView>();
        ContextManager.Instance.Push(new DiscountContext());
        var view = UIManager.Instance.GetSingleUI(UIType.DiscountView).GetComponent<RecordingAnimateView>();
        Assert.False(view.entered);
        Host.Step();
        Assert.True(view.entered);

        ContextManager.Instance.Pop(UIType.DiscountView, true);
        Assert.True(view.gameObject.activeSelf);
        Host.Step();
        Assert.True(view.exited);
        Assert.False(view.gameObject.activeSelf);
    }

    [Fact]
    public void UIEventReachesItsListenersUntilRemoved()
    {
        var got = new List<int>();
        HUIEventManager.OnUIEventHandler onHint = e => got.Add(e.m_eventParams.int_param1);
        HUIEventHelper.AddHintListener(onHint);
        HUIEventManager.Instance.AddUIEventListener(enUIEventID.UI_Game_Reset, e => got.Add(-1));

        HUIEventManager.Instance.DispatchUIEvent(enUIEventID.UI_Game_Hint, new stUIEventParams { int_param1 = 7 });
        HUIEventHelper.RemoveHintListener(onHint);
        HUIEventManager.Instance.DispatchUIEvent(enUIEventID.UI_Game_Hint, new stUIEventParams { int_param1 = 8 });

        Assert.Equal(new[] { 7 }, got);
    }

    [Fact]
    public void PrefsKeepEachStoredType()
    {
        HPrefs.SetValue("s", "text");
        HPrefs.SetValue("f", 0.5f);
        HPrefs.SetValue("i", 42);
        HPrefs.SetValue("l", 123456L);
        HPrefs.SetValue("b", true);
        HPrefs.SetValue("j", new List<string> { "BLOCKS", "KAMI" });
        Host.Reset(dataPath);

        Assert.Equal("text", HPrefs.GetValue<string>("s"));
        Assert.Equal(0.5f, HPrefs.GetValue<float>("f"));
        Assert.Equal(42, HPrefs.GetValue<int>("i"));
        Assert.Equal(123456L, HPrefs.GetValue<long>("l"));
        Assert.True(HPrefs.GetValue<bool>("b"));
        Assert.Equal(new List<string> { "BLOCKS", "KAMI" }, HPrefs.GetValue<List<string>>("j"));
        Assert.Equal(3, HPrefs.GetValue("missing", 3));
    }

    [Fact]
    public void SoundSettingIsKeptForTheNextRun()
    {
        AudioManager.IsMuted = true;
        Host.Reset(dataPath);
        Assert.True(AudioManager.IsMuted);
    }

    [Fact]
    public void ManagerSingletonSurvivesASceneLoad()
    {
        Host.Scenes["FrameworkTestA"] = () => new GameObject("sceneObject");
        Host.Scenes["FrameworkTestB"] = () => { };
        try
        {
            Host.LoadFirstScene("FrameworkTestA");
            SkinManager skin = SkinManager.Instance;
            GameObject sceneObject = GameObject.Find("sceneObject");

            SceneManager.LoadScene("FrameworkTestB");
            Host.Step();
            Host.Step();

            Assert.False(sceneObject);
            Assert.True(skin);
            Assert.Same(skin, SkinManager.Instance);
        }
        finally
        {
            Host.Scenes.Remove("FrameworkTestA");
            Host.Scenes.Remove("FrameworkTestB");
        }
    }

    [Fact]
    public void LocalizedTextFillsItsPlaceholders()
    {
        Text text = new GameObject("label").AddComponent<Text>();
        text.transform.GetOrAddComponent<MultiText>().SetFormatText("str_Youneedtorea", 5);
        Assert.Equal("You need to reach level 5 to unlock", text.text);
        Assert.Equal(string.Empty, MultiUtils.GetString("no such key"));
    }
}
