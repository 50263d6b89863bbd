/*
 * Builds widgets and platform bridges by hand, component by component, as a prefab would carry
 * them, and checks what they do over engine frames and seconds. The Highbrow tests set the
 * platform to Android and read the bridge calls from printed output. They then call the native
 * callback methods directly, as the native side would. Where a component's children must exist
 * together with it, the building is wrapped in EngineLoop.BeginLoad and EndLoad. The checks cover
 * fades, touch input turned into axis moves and swipes, the Spine wrapper, digit labels and layout
 * helpers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Fades, the Highbrow bridge, the axis controller, the Spine wrapper and the digit and layout widgets,
// each built as a prefab in a scene would carry it.
public class ServiceWidgetTests : GameTest
{
    /// <summary>
    /// Add creates a named GameObject, parents it (a null parent leaves it at the root), and
    /// returns the newly added component.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        return go.AddComponent<T>();
    }

    [Fact]
    public void FadeInOutTargetFadesInThenOutAndCallsBackAfterEach()
    {
        UISprite sprite = Add<UISprite>("Fade", null);
        sprite.alpha = 0f;
        List<float> alphaAtCall = new List<float>();
        // The target fades in over 0.5 s from alpha 0 and runs the first callback at full alpha.
        // It then fades out over another 0.5 s and runs the second callback at alpha 0.
        FadeInOutManager.FadeInOutTarget(sprite.gameObject, 0.5f, () => alphaAtCall.Add(sprite.alpha), () => alphaAtCall.Add(sprite.alpha));
        Seconds(0.25f);
        // Halfway through the fade-in, at 0.25 s, alpha is about 0.5.
        Assert.InRange(sprite.alpha, 0.4f, 0.6f);
        Assert.Empty(alphaAtCall);
        Seconds(0.3f);
        // At 0.55 s only the first callback has run, and it saw alpha 1 to three decimal places.
        Assert.Equal(1f, Assert.Single(alphaAtCall), 3);
        Seconds(0.5f);
        // Both alphas are rounded to three places before they are compared with 1 and 0.
        Assert.Equal(new[] { 1f, 0f }, alphaAtCall.ConvertAll(a => (float)Math.Round(a, 3)));
    }

    [Fact]
    public void HighbrowReachesTheAndroidBridgeAndRunsTheNativeCallbacks()
    {
        // The Android platform makes Highbrow send its calls to the Java bridge, which appear in
        // the printed output.
        Application.platform = RuntimePlatform.Android;
        Highbrow highbrow = Highbrow.Instance;
        List<string> calls = new List<string>();
        string printed = Printed(() =>
        {
            highbrow.Init(() => calls.Add("init"));
            highbrow.OpenNotice("H1", true, () => calls.Add("notice"));
            highbrow.OpenPromoSmall();
            highbrow.OpenReview("market://details");
            highbrow.OpenExit(() => calls.Add("exit"));
        });
        const string bridge = "AN_ProxyPool.CallStatic: com.highbrowbridge.ActHighbrow.";
        // The session is opened with "HA" and the language enum as an int.
        Assert.Contains(bridge + "initializeSession(HA, " + (int)LangPack.langType + ")", printed);
        // The boolean true is passed to the bridge as 1.
        Assert.Contains(bridge + "OpenNotice(H1, 1)", printed);
        // OpenPromoSmall reaches the bridge's OpenPromo.
        Assert.Contains(bridge + "OpenPromo()", printed);
        Assert.Contains(bridge + "OpenReview(market://details)", printed);
        Assert.Contains(bridge + "OpenExit()", printed);
        // the session is asked for once; its callback waits for the native answer
        Assert.Equal(2, printed.Split("initializeSession").Length);
        // No callback runs while the calls are made. Each waits for its native answer, sent on the
        // next lines.
        Assert.Empty(calls);
        highbrow.onInitSuccess("");
        highbrow.onCloseNotice("");
        highbrow.ExitApp("");
        Assert.Equal(new[] { "init", "notice", "exit" }, calls);
    }

    // the signature decides whether the native login counts
    [Fact]
    public void HighbrowLoginNeedsTheMatchingSignature()
    {
        Application.platform = RuntimePlatform.Android;
        Highbrow highbrow = Highbrow.Instance;
        List<string> answers = new List<string>();
        Action<bool, string> answer = (ok, text) => answers.Add(ok + " " + text);
        // The signature is the MD5 of the account number, the token and a salt, joined with '+'.
        string sig = Util.MD5("42+token+SIGNATURE_SALT_PLACEHOLDER");
        // The login reply: rs is 0, an is the account number 42, at is the token and sig is the
        // signature.
        string good = "{\"rs\":0,\"an\":42,\"at\":\"token\",\"sig\":\"" + sig + "\"}";

        Assert.Contains("ActHighbrow.OpenSignin()", Printed(() => highbrow.OpenSignin(answer)));
        // A signature made with another salt fails with the InvalidLogin text.
        highbrow.onLoginSuccess(good.Replace(sig, Util.MD5("42+token+another salt")));
        highbrow.OpenSignup(answer);
        // A native failure passes its own message on to the answer callback.
        highbrow.onLoginFail("cancelled");
        Assert.False(highbrow.isLogin);
        highbrow.OpenSignin(answer);
        highbrow.onLoginSuccess(good);
        // Each of the three sign-in attempts answers exactly once, in order.
        Assert.Equal(new[] { "False " + LangPack.Get("InvalidLogin"), "False cancelled", "True " + good }, answers);
        Assert.True(highbrow.isLogin);
        // The id is "H" followed by the account number.
        Assert.Equal("H42", highbrow.id);
        Assert.Equal("token", highbrow.accessToken);
    }

    [Fact]
    public void AxisControllerTurnsADragIntoAxisMovesAndAFlickIntoASwipe()
    {
        AxisControllerBase axis = Add<AxisControllerBase>("Axis", null);
        // The touch camera must be set before touches can be read.
        axis.TouchCamera = Add<Camera>("TouchCamera", null);
        List<Vector2> moves = new List<Vector2>(), swipes = new List<Vector2>();
        axis.OnAxisMove += m => moves.Add(m);
        axis.OnSwipe += s => swipes.Add(s);
        Frames(1);

        // a quick flick up is a swipe
        Program.Touch(TouchPhase.Began, 300f, 300f);
        // Touches 200 px apart with no time between them make a flick. The swipe reported is the
        // unit direction (0, 1).
        Program.Touch(TouchPhase.Ended, 300f, 500f);
        Assert.Equal(new[] { new Vector2(0f, 1f) }, swipes);

        // a held drag moves the axis (deltaPos is the last point less the new one, CTouchInfo.cs) and is no swipe
        moves.Clear();
        Program.Touch(TouchPhase.Began, 300f, 300f);
        Program.Touch(TouchPhase.Moved, 500f, 300f);
        // A 200 px drag right gives an axis move of length one, with x at −1.
        Assert.Equal(new Vector2(-1f, 0f), moves[moves.Count - 1]);
        Assert.Equal(-1f, axis.AxisX);
        // The finger is held for 0.3 s before it lifts, so the release is not counted as a flick.
        Seconds(0.3f);
        Program.Touch(TouchPhase.Ended, 500f, 300f);
        Assert.Single(swipes);
        // Lifting the finger puts the axis back to 0.
        Assert.Equal(0f, axis.AxisX);
    }

    [Fact]
    public void SpineAnimationManagerPlaysQueuesPausesStopsAndReportsEventsAndEnds()
    {
        SkeletonAnimation skeleton = Add<SkeletonAnimation>("Spine", null);
        SpineAnimationManager spine = skeleton.gameObject.AddComponent<SpineAnimationManager>();
        List<string> heard = new List<string>();
        spine.EventTrigger = (name, param) => heard.Add(name);
        spine.EndEventTrigger = () => heard.Add("end");
        Frames(1);
        // The skeleton stays disabled until something is played.
        Assert.False(skeleton.enabled);

        // every stand-in animation lasts 1 s with its event at 0.5 s; the queued idle follows the attack
        Assert.True(spine.Play("attack"));
        Assert.True(spine.PlayQueued("idle", true));
        // At 0.6 s the attack's event at 0.5 s has fired, and its end has not.
        Seconds(0.6f);
        Assert.Equal(new[] { "event" }, heard);
        // At 1.1 s the attack has ended, the end trigger has run, and the queued idle is now
        // playing.
        Seconds(0.5f);
        Assert.Equal(new[] { "event", "end" }, heard);
        Assert.True(spine.IsPlaying("idle"));

        Assert.True(spine.CrossFade("walk", 0.3f, true));
        Assert.Equal("walk", spine.currentTrack.animation.name);
        // The cross-fade's mix time is stored on the new track.
        Assert.Equal(0.3f, spine.currentTrack.mix);

        spine.Pause();
        float time = spine.currentTrack.time;
        Seconds(1f);
        // While paused, the track time does not move.
        Assert.Equal(time, spine.currentTrack.time);
        // Play with only a speed resumes the current track at that speed.
        spine.Play(1f);
        Seconds(0.1f);
        Assert.True(spine.currentTrack.time > time);
        Assert.True(spine.Play("attack", false, 2f));               // a new animation at its own speed
        // The third argument becomes the skeleton's timeScale.
        Assert.Equal(2f, skeleton.timeScale);

        heard.Clear();
        spine.Stop();
        // Stop runs the end trigger once, and the skeleton is disabled again.
        Assert.Equal(new[] { "end" }, heard);
        Assert.False(spine.IsPlaying());
        Assert.False(skeleton.enabled);
    }

    // material-UV digits, right aligned from the ones digit, unused digits scaled away
    [Fact]
    public void NumberLabelPlacesItsDigitsAndFades()
    {
        // The label and its ten digit renderers are built inside one load, and each digit gets its
        // own material.
        EngineLoop.BeginLoad();
        UINumberLabel label = Add<UINumberLabel>("Number", null);
        Renderer[] digits = new Renderer[10];
        for (int i = 0; i < digits.Length; i++)
            (digits[i] = Add<Renderer>("Digit" + i, label.transform)).sharedMaterial = new Material();
        EngineLoop.EndLoad();

        // 305 is laid out from the ones digit: renderer 0 shows 5, renderer 1 shows 0 and renderer
        // 2 shows 3. Each shows its digit through the UV offset listed for it in offsets.
        label.SetValue(305);
        label.SetAlpha(1f);
        Frames(1);
        Assert.Equal(new[] { label.offsets[5], label.offsets[0], label.offsets[3] },
            new[] { digits[0].material.mainTextureOffset, digits[1].material.mainTextureOffset, digits[2].material.mainTextureOffset });
        // The x positions step left by 24 and then by 23.
        Assert.Equal(new[] { 0f, -24f, -47f }, new[] { digits[0].transform.localPosition.x, digits[1].transform.localPosition.x, digits[2].transform.localPosition.x });
        Assert.Equal(new Vector3(28f, 32f, 32f), digits[2].transform.localScale);
        // Renderers that are not needed are scaled to zero rather than deactivated.
        Assert.Equal(Vector3.zero, digits[3].transform.localScale);

        // centred, the label shifts itself by half the digits' run
        label.labelAlign = UINumberLabel.LabelAlign.Center;
        label.SetValue(7);
        Frames(1);
        Assert.Equal(label.offsets[7], digits[0].material.mainTextureOffset);
        // A single centred digit moves the label itself to x 14.5.
        Assert.Equal(14.5f, label.transform.localPosition.x);
        Assert.Equal(Vector3.zero, digits[1].transform.localScale);
    }

    // NGUI sprite digits from the ones digit leftwards, rolled until each lands on its digit
    [Fact]
    public void SpriteTableShowsANumberCentredAndRollsItsDigits()
    {
        // Four digit items are built inside one load, each with a sprite 20 wide and a sprite
        // animation.
        EngineLoop.BeginLoad();
        SpriteTable table = Add<SpriteTable>("Score", null);
        table.IsPlayAnimation = true;
        for (int i = 0; i < 4; i++)
        {
            SpriteTableItem item = Add<SpriteTableItem>("Digit" + i, table.transform);
            item.Type = SpriteTableItem.ItemType.Number;
            item.gameObject.AddComponent<UISprite>().width = 20;
            item.gameObject.AddComponent<AutoNguiSpriteAnim>();
            table.spriteItemArray.Add(item);
        }
        EngineLoop.EndLoad();

        // 42 uses two items of 20 px each, a total of 40. The table shifts by half of that, 20,
        // and the ones digit centres at −10 with the tens digit at −30.
        table.SetNumber(42);
        Frames(1);
        Assert.Equal(40f, table.TotalWidth);
        Assert.Equal(20f, table.transform.localPosition.x);
        Assert.Equal(new[] { -10f, -30f }, new[] { table.spriteItemArray[0].transform.localPosition.x, table.spriteItemArray[1].transform.localPosition.x });
        // Items that are not needed are deactivated.
        Assert.Equal(new[] { true, true, false, false }, table.spriteItemArray.ConvertAll(i => i.gameObject.activeSelf));
        // The digits roll while IsScoring is true and settle within 2 s.
        Assert.True(table.IsScoring);
        Seconds(2f);
        Assert.False(table.IsScoring);
        // Each settled sprite is named score_num_ followed by its digit.
        Assert.Equal(new[] { "score_num_2", "score_num_4" }, new[] { table.spriteItemArray[0].SpriteImage.spriteName, table.spriteItemArray[1].SpriteImage.spriteName });
    }

    // the slider crops and shrinks its texture toward its aligned side
    [Fact]
    public void TextureSliderCropsTowardItsSide()
    {
        UITextureSlider left = Add<UITextureSlider>("Left", null);
        UITextureSlider right = Add<UITextureSlider>("Right", null);
        right.align = UITextureSlider.Align.Right;
        foreach (UITextureSlider slider in new[] { left, right })
        {
            slider.SliderImg = Add<UITexture>("Bar", slider.transform);
            slider.SliderImg.width = 200;
            slider.SliderImg.transform.localPosition = new Vector3(0f, 7f, 0f);
        }
        Frames(1);
        // Each slider is set to a quarter of its 200 px bar.
        left.SetValue(0.25f);
        right.SetValue(0.25f);
        // The left slider keeps the left quarter of the texture's UV.
        Assert.Equal(new Rect(0f, 0f, 0.25f, 1f), left.SliderImg.uvRect);
        // The bar is scaled to 0.25 (50 px) and moved 75 px, so its left edge stays at −100. The y
        // of 7 is kept.
        Assert.Equal(new Vector3(-75f, 7f, 0f), left.SliderImg.transform.localPosition);
        Assert.Equal(new Vector3(0.25f, 1f, 1f), left.SliderImg.transform.localScale);
        // The right slider moves +75 instead, which keeps its right edge at +100.
        Assert.Equal(new Vector3(75f, 7f, 0f), right.SliderImg.transform.localPosition);
        Assert.Equal(0.25f, right.SliderImg.uvRect.width);
    }

    [Fact]
    public void AlignToolsLaysItemsEdgeToEdgeByTheirPivots()
    {
        AlignTools row = Add<AlignTools>("Row", null);
        AlignItem sprite = Add<AlignItem>("Icon", row.transform);
        sprite.Type = AlignItem.ItemType.Sprite;
        UISprite icon = sprite.gameObject.AddComponent<UISprite>();
        icon.width = 40;
        icon.pivot = UIWidget.Pivot.Left;
        AlignItem hidden = Add<AlignItem>("Hidden", row.transform);
        hidden.Type = AlignItem.ItemType.Fixed;
        hidden.FixedSize = new Vector2(500f, 0f);
        // An inactive item is left out of the layout, even though it is 500 wide.
        hidden.IsActive = false;
        AlignItem label = Add<AlignItem>("Price", row.transform);
        label.Type = AlignItem.ItemType.Label;
        UILabel text = label.gameObject.AddComponent<UILabel>();
        // At font size 20, the four-character label is expected to measure 40 wide.
        text.fontSize = 20;
        text.text = "1234";
        AlignItem texture = Add<AlignItem>("Badge", row.transform);
        texture.Type = AlignItem.ItemType.Texture;
        UITexture badge = texture.gameObject.AddComponent<UITexture>();
        badge.width = 15;
        badge.pivot = UIWidget.Pivot.Right;
        // The texture's scale of 2 doubles its 15 px width to 30 in the layout.
        texture.transform.localScale = new Vector3(2f, 2f, 1f);
        Frames(1);

        // 40 + 40 + 15*2 wide, centred on the row: left edge, centre, right edge
        row.SetAlign();
        // The total is 110, starting at −55. The left-pivot sprite sits at its left edge, −55. The
        // label's centre is −15 + 20 = 5. The right-pivot texture sits at its right edge, 55.
        Assert.Equal(new[] { -55f, 5f, 55f }, new[] { sprite.transform.localPosition.x, label.transform.localPosition.x, texture.transform.localPosition.x });
        // SetAlign links each item back to its row.
        Assert.Same(row, label.alignTools);

        AlignItem box = Add<AlignItem>("Box", null);                // a collider item is measured by its 2D box
        box.Type = AlignItem.ItemType.Collider;
        box.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(3f, 4f);
        // The Width and Height of a Collider item come from the BoxCollider2D's size.
        Assert.Equal(new[] { 3f, 4f }, new[] { box.Width, box.Height });
    }
}
