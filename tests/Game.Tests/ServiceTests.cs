/*
 * Calls the game's services the way the game code does: localisation, sounds, pooled effects,
 * popups, the loading overlay and asset loading. Engine time is moved on with the Frames and
 * Seconds helpers from GameTest, and the tests check the state that results. RegisterAtlas
 * registers the atlas prefabs that the localisation and asset loaders look up. Localised builds
 * the localised widgets a scene would carry.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Sound = SoundManager.SoundType;

// The services the game's classes call, called as they call them.
public class ServiceTests : GameTest
{
    // an atlas prefab at Atlas/{name}/{type}, as NGUI keeps them
    static void RegisterAtlas(string name, string type)
    {
        // The factory builds a GameObject named after type that carries a UIAtlas. The atlas's
        // name is therefore the type string, which the tests compare against.
        Resources.RegisterPrefab(string.Format("Atlas/{0}/{1}", name, type), () => new GameObject(type).AddComponent<UIAtlas>().gameObject);
    }

    // a widget with a LangPackUI under the UI root, as placed in a scene (the host's scene has none)
    T Localised<T>(string name, string key, bool active = true) where T : UIWidget
    {
        GameObject go = new GameObject(name);
        // The object is placed under the UI manager so that the language service finds it beside
        // the scene's UI.
        go.transform.parent = scene.uiManager.transform;
        // The object's active state is set before the components are added, so the hidden label
        // starts out inactive.
        go.SetActive(active);
        go.AddComponent<T>();
        go.AddComponent<LangPackUI>().key = key;
        return go.GetComponent<T>();
    }

    [Fact]
    public void ALanguageChangeReachesEveryLocalisedLabelSpriteAndAtlas()
    {
        // One atlas is registered for each language text, named by that text, so the atlas
        // sprite's atlas name can be compared with the label text.
        string[] langs = { "고기", "meat" };
        foreach (string type in langs) RegisterAtlas("meat", type);
        UILabel label = Localised<UILabel>("MeatLabel", "meat");
        UILabel hidden = Localised<UILabel>("HiddenLabel", "meat", false);
        UISprite sprite = Localised<UISprite>("MeatSprite", "meat");
        UISprite atlasSprite = Localised<UISprite>("MeatAtlasSprite", "meat");
        atlasSprite.GetComponent<LangPackUI>().isChangeAtlas = true;
        UILabel byText = Localised<UILabel>("GoldLabel", "");
        byText.text = "gold";                                       // no key: the label's own text is the key
        // One frame lets each LangPackUI apply the current language.
        Frames(1);

        // Each pass checks the current language and then switches it, so both languages are
        // checked whichever one is current at the start.
        for (int i = 0; i < 2; i++)
        {
            bool kor = LangPack.langType == LangPack.LangType.KOR;
            Assert.Equal(langs[kor ? 0 : 1], label.text);
            // Each language brings its own font as well as its own text.
            Assert.Equal(kor ? "BM-JUA" : "Curse Casual", label.trueTypeFont.name);
            // The sprite name and the atlas name follow the localised text.
            Assert.Equal(label.text, sprite.spriteName);
            Assert.Equal(label.text, atlasSprite.atlas.name);
            Assert.Equal(kor ? "골드" : "gold", byText.text);
            if (i == 1) Assert.Equal(label.text, hidden.text);       // the inactive one is changed too
            LangPack.ChangeLangType();
        }
    }

    [Fact]
    public void SoundsPlayOnPooledObjectsThatReturnWhenTheClipEnds()
    {
        // The SoundManager is destroyed so the test starts from a new instance with a fresh pool.
        Object.Destroy(SoundManager.instance.gameObject);
        Frames(1);
        SoundManager sound = SoundManager.instance;                 // made again from its prefab
        SoundObject[] Objects() { return sound.soundSourcePool.GetComponentsInChildren<SoundObject>(); }
        int Playing() { return Objects().Count(s => s.audioSource.isPlaying); }
        // The new pool starts with four sound objects.
        Assert.Equal(4, Objects().Length);

        // Seven UI plays of one clip are requested at once.
        for (int i = 0; i < 7; i++) sound.PlayUISound(Sound.effect, "hit");
        Assert.Equal(5, Playing());                                 // five at most per clip
        sound.PlaySound(Sound.weapon, "hit_gun");
        sound.PlaySound(Sound.weapon, "hit_gun");                   // within 0.1 s: dropped
        // 5 + 1: the second weapon play was not added.
        Assert.Equal(6, Playing());
        // After 0.2 s the same clip is accepted again, which makes 7 playing.
        Seconds(0.2f);
        sound.PlaySound(Sound.weapon, "hit_gun");
        Assert.Equal(7, Playing());
        Seconds(1.2f);                                              // the clips (1 s) end
        Assert.Equal(0, Playing());
        for (int i = 0; i < 5; i++) sound.PlayUISound(Sound.weapon, "hit_arrow");
        sound.PlayUISound(Sound.effect, "captured");
        sound.PlayUISound(Sound.effect, "lucky");
        // Seven sounds are playing again, yet there are still seven objects. The objects grown
        // from four earlier came back to the pool and are reused, and none were added.
        Assert.Equal(7, Objects().Length);                          // the pooled objects came back
        sound.StopSound(Sound.effect, "lucky");
        // Stopping one clip by its type and name leaves the other six playing.
        Assert.Equal(6, Playing());

        sound.PlayBgm(Sound.bgm, "boss_bgm");
        Assert.Equal("boss_bgm", sound.bgmSource.clip.name);
        // Background music loops.
        Assert.True(sound.bgmSource.isPlaying && sound.bgmSource.loop);
        sound.StopBgm();
        Assert.False(sound.bgmSource.isPlaying);
        // PlayBgm with no arguments starts the music source again.
        sound.PlayBgm();
        Assert.True(sound.bgmSource.isPlaying);
    }

    [Fact]
    public void EachEffectGoesBackToThePoolWhenItEnds()
    {
        // Three frames let the pool set itself up.
        Frames(3);
        EffectObjectPool pool = EffectObjectPool.Instance;
        int ended = 0;
        // Both callbacks count into ended. The drop and wealth effects are shown with no callback.
        EffectObject hit = pool.ShowObject(EffectType.captured, () => ended++, "hit");
        EffectObject lucky = pool.ShowObject(EffectType.lucky, () => ended++, "critical");
        EffectObject drop = pool.ShowObject(EffectType.dropItem, null, null);
        ((DropItemEffect)drop).StartPopEffect((int)MoneyType.gold);
        EffectObject wealth = pool.ShowObject(EffectType.wealthEffect);
        ((WealthEffect)wealth).StartWealthEffect(120, (int)MoneyType.meet);
        EffectObject[] shown = { hit, lucky, drop, wealth };
        // The effects are moved away from the position they are parked at, so the later check
        // shows they were really put back.
        foreach (EffectObject effect in shown) effect.cachedTransform.position = new Vector3(1f, 2f, 0f);
        Assert.All(shown, e => Assert.True(e.IsShow));
        Assert.NotSame(hit, pool.ShowObject(EffectType.captured, null, "hit"));   // a shown one is out of the pool

        // After 1.2 s only the two effects that have callbacks add to ended. The extra captured
        // effect from the line above was shown with a null callback.
        Seconds(1.2f);
        Assert.Equal(2, ended);
        Assert.All(shown, e => Assert.False(e.IsShow));
        // An ended effect is hidden by moving it to local (0, 9999, 0).
        Assert.All(shown, e => Assert.Equal(new Vector3(0f, 9999f, 0f), e.transform.localPosition));
        Assert.Same(wealth, pool.ShowObject(EffectType.wealthEffect));              // taken again from the pool
    }

    [Fact]
    public void PopupsStackAndTheirButtonsRunTheirActions()
    {
        Transform parent = scene.uiManager.transform;
        string done = "";
        // The yes/no popup is pushed first and the info popup second, both under the UI root.
        PopupUI.ShowYesNoPopup("Title", "Sure?", () => done += "yes,", () => done += "no,", parent);
        PopupUI.ShowInfoPopup("", "Note", () => done += "ok,", () => done += "closed,", parent);
        PopupUI yesNo = PopupUI.popupStack[0], info = PopupUI.popupStack[1];
        // Each stacked popup's panel sits 10 deeper than the one below it: 200 and then 210.
        Assert.Equal(new[] { 200, 210 }, new[] { yesNo.popupPanel.depth, info.popupPanel.depth });
        Assert.Equal("Sure?", yesNo.descCenterLabel.text);
        // By 0.4 s the opening scale animation has finished at scale one.
        Seconds(0.4f);
        Assert.Equal(Vector3.one, info.boxArea.localScale);
        PopupUI.RefreshAll();
        PopupUI.HidePopup();                                        // the back key cancels the top one
        Seconds(0.4f);
        // Only the yes/no popup is left.
        Assert.Equal(new[] { yesNo }, PopupUI.popupStack);
        // OKButton acts on the popup that is now on top, the yes/no one.
        Click("OKButton");
        Seconds(0.4f);
        // Hiding the info popup ran its close action ("closed,"), and the button then ran the yes
        // action.
        Assert.Equal("closed,yes,", done);
        Assert.Empty(PopupUI.popupStack);
        // Destroyed Unity objects compare equal to null, so both popups are gone.
        Assert.True(info == null && yesNo == null);

        // success and fail cancel themselves after 10 s, counting down the last five
        PopupUI.ShowSuccessPopup("+5", LangPack.Get("success_boss"), () => done += "double,", () => done += "s,", parent);
        // The fail popup is stacked on the success popup.
        PopupUI.ShowFailPopup("", LangPack.Get("fail_boss"), () => done += "retry,", () => done += "f,", parent);
        PopupUI fail = PopupUI.popupStack[1];
        // The success popup's spine starts with the "start" animation.
        Assert.Equal("start", PopupUI.popupStack[0].spineAnimation.state.GetCurrent(0).animation.name);
        // After 7 s the countdown label shows 10 − 7 = 3.
        Seconds(7f);
        Assert.True(fail.countLabel.gameObject.activeSelf);
        Assert.Equal("3", fail.countLabel.text);
        // At 11 s both popups have cancelled themselves, the success one first and then the fail
        // one.
        Seconds(4f);
        Assert.Equal("closed,yes,s,f,", done);
        Assert.Empty(PopupUI.popupStack);
    }

    [Fact]
    public void TheLoadingOverlayStaysWhileANameHoldsItAndBlocksUiInput()
    {
        UICamera ui = scene.uiManager.uiCamera.GetComponent<UICamera>();
        // The overlay is held under two names at once.
        Loading.Enable("BuyItem");
        Loading.Enable("HttpManager");
        Loading overlay = Loading.Instance;
        Assert.True(Loading.isEnable);
        // The overlay is parented to the UI camera, and UI touch is switched off while it is up.
        Assert.Same(scene.uiManager.uiCamera.transform, overlay.transform.parent);
        Assert.False(ui.useTouch);
        Loading.Disable("BuyItem");
        Frames(10);
        Assert.Same(overlay, Loading.Instance);                     // still held by the other name
        Assert.False(ui.useTouch);

        Loading.Disable("HttpManager");
        // isEnable turns false and touch returns as soon as the last name lets go, even though the
        // overlay object is still scaling out.
        Assert.False(Loading.isEnable);
        Assert.True(ui.useTouch);
        Frames(3);
        Assert.InRange(overlay.transform.localScale.x, 0.01f, 0.99f); // scaling out
        // After 0.3 s more the instance is cleared and the object destroyed.
        Seconds(0.3f);
        Assert.Null(Loading.Instance);
        Assert.True(overlay == null);
    }

    [Fact]
    public void AssetsAreCachedByPathAndAtlasesFoundByNameAndType()
    {
        // The path is given with a backslash.
        AudioClip clip = ResourcesManager.LoadAsset<AudioClip>("effect\\hit");
        Assert.Equal("hit", clip.name);
        // The asset is cached under the forward-slash form of the path, and a second load returns
        // that same object.
        Assert.Same(clip, ResourcesManager.cachedAsset["effect/hit"]);
        Assert.Same(clip, ResourcesManager.LoadAsset<AudioClip>("effect/hit"));
        // An asset that cannot be found returns null and is not cached.
        Assert.Null(ResourcesManager.LoadAsset<AudioClip>("effect/no_such_clip"));
        Assert.False(ResourcesManager.cachedAsset.ContainsKey("effect/no_such_clip"));

        RegisterAtlas("LobbyAtlas", "ENG");
        Assert.Equal("ENG", ResourcesManager.LoadAtlas("LobbyText", "ENG").name);   // LobbyText is kept in LobbyAtlas
    }
}
