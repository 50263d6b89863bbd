/*
 * Runs a monster's death as an FSM state. OnEnter sets how long the state lasts, how many drop
 * pops to show and how far apart they are, based on the monster's gold, meet and godStone. Each
 * OnUpdate then plays staged wealth effects, spawns one pop at a time, fades a normal monster or
 * sinks a boss, and opens the boss reward popup once. OnEnd does nothing until isEnd is set.
 * Transition only lets the FSM leave after the timer has ended the step.
 */
using UnityEngine;
using Spine;

public class CState_Monster_Die : CState_Monster_base {
    /// <summary>
    /// Starts at 0 before any wealth effect, is 1 after meet, 2 after gold and 3 when done. It also
    /// multiplies the 0.3 s gate for later effects.
    /// </summary>
    private int effectStep;

    /// <summary>
    /// Pops still to show per currency. Each pop decrements one, and pops stop when all three reach
    /// zero.
    /// </summary>
    private int dropGoldCount;
    private int dropMeetCount;
    private int dropGodStoneCount;

    /// <summary>
    /// The fixed value is the mean gap between pops. The current delay is that gap jittered by
    /// ±40%, and the timer counts up toward it.
    /// </summary>
    private float fixdropItemDelayTime;
    private float dropItemDelayTime;
    private float dropItemDelayTimer;

    private Vector3 headPosition;

    /// <summary>
    /// isEnd gates OnEnd and is set by OnUpdate or the popup callbacks. isShowPopupCheck keeps the
    /// popup check to once per entry.
    /// </summary>
    private bool isEnd;
    private bool isShowPopupCheck;

    public CState_Monster_Die() {

    }

    public override void OnEnd() {
        // For a boss this waits for the popup or ad callback to set isEnd.
        if(!isEnd) {
            return;
        }

        if(ownerMonster.isBoss) {
            SA_Singleton<GameSystem>.Instance.StageClear();
        }

        ownerMonster.DeactiveMonster();
    }

    public override void OnEnter() {
        mStateTime = ownerMonster.isBoss ? 6f : 0.6f;
        var effectTime = ownerMonster.isBoss ? 3f : 0.6f;

        isEnd = false;
        isShowPopupCheck = false;

        if(ownerMonster.isBoss) {
            ownerMonster.shakeWithDuration(mStateTime);
            messageUI.AddMessage(MessageUI.MessageType.Hunter, LangPack.Get(string.Format("huter_boss_message_{0}", Util.Rand(1, 6))));

            if(SA_Singleton<UM_GameServiceManager>.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) {
                SA_Singleton<UM_GameServiceManager>.Instance.IncrementAchievement(
                    ownerMonster.monsterData.mNameEng.ToLower(),
                    100f
                    );
            }

        }


        // One pop per 30 gold or meet and per 10 godStone, rounded up: gold 100 gives 4, meet 0
        // gives 0 and godStone 5 gives 1.
        dropGoldCount = Mathf.CeilToInt(ownerMonster.gold / 30f);
        dropMeetCount = Mathf.CeilToInt(ownerMonster.meet / 30f);
        dropGodStoneCount = Mathf.CeilToInt(ownerMonster.godStone / 10f);

        // Spreads the pops over effectTime: 5 pops over 0.6 s gives 0.12 s, clamped to 0.04–1 s.
        // With no pops the float division gives infinity, which clamps to 1.
        fixdropItemDelayTime = Mathf.Clamp(effectTime / (dropGoldCount + dropMeetCount + dropGodStoneCount), 0.04f, 1f);
        dropItemDelayTime = Util.RandFloat(fixdropItemDelayTime - (fixdropItemDelayTime * 0.4f), fixdropItemDelayTime + (fixdropItemDelayTime * 0.4f));
        // Starting the timer at the delay makes the first pop fire on the first update.
        dropItemDelayTimer = dropItemDelayTime;

        effectStep = 0;
        headPosition = ownerMonster.GetHitPosition();
        stateStepID = STATE_STEP.STATE_STEP_UPDATE;
    }

    public override void OnUpdate() {
        // Once the state length is reached, the step is marked ended so Transition succeeds, and
        // the timer is held at the length.
        if(mStateTimer >= mStateTime) {
            stateStepID = STATE_STEP.STATE_STEP_END;
            mStateTimer = mStateTime;
        }

        dropItemDelayTimer += Time.deltaTime;

        // wealth effect.
        if(effectStep < 3) {
            // Step 0 starts the first currency the monster has, in the order meet, gold, godStone,
            // and skips effectStep past those already covered. With none, it goes straight to 3.
            if(effectStep == 0) {

                if(ownerMonster.meet > 0) {
                    EffectObject wealthMove = EffectObjectPool.Instance.ShowObject(EffectType.wealthEffect, null, null);
                    wealthMove.transform.position = headPosition;
                    ((WealthEffect)wealthMove).StartWealthEffect((int)ownerMonster.meet, (int)MoneyType.meet);
                    effectStep = 1;
                } else if(ownerMonster.gold > 0) {
                    EffectObject wealthMove = EffectObjectPool.Instance.ShowObject(EffectType.wealthEffect, null, null);
                    wealthMove.transform.position = headPosition;
                    ((WealthEffect)wealthMove).StartWealthEffect((int)ownerMonster.gold, (int)MoneyType.gold);
                    effectStep = 2;
                } else if(ownerMonster.godStone > 0) {
                    EffectObject wealthMove = EffectObjectPool.Instance.ShowObject(EffectType.wealthEffect, null, null);
                    wealthMove.transform.position = headPosition;
                    ((WealthEffect)wealthMove).StartWealthEffect((int)ownerMonster.godStone, (int)MoneyType.godStone);
                    effectStep = 3;
                } else {
                    effectStep = 3;
                }

            } else {
                // Later effects wait 0.3 s times the step. After meet (step 1), gold, or else
                // godStone, starts at 0.3 s. After gold (step 2), godStone starts at 0.6 s.
                if(mStateTimer >= (0.3f * effectStep)) {
                    // Gold
                    if(ownerMonster.gold > 0 && effectStep == 1) {
                        EffectObject wealthMove = EffectObjectPool.Instance.ShowObject(EffectType.wealthEffect, null, null);
                        wealthMove.transform.position = headPosition;
                        ((WealthEffect)wealthMove).StartWealthEffect((int)ownerMonster.gold, (int)MoneyType.gold);
                        effectStep = 2;
                    }
                    // GodStone
                    else if(ownerMonster.godStone > 0 && effectStep <= 2) {
                        EffectObject wealthMove = EffectObjectPool.Instance.ShowObject(EffectType.wealthEffect, null, null);
                        wealthMove.transform.position = headPosition;
                        ((WealthEffect)wealthMove).StartWealthEffect((int)ownerMonster.godStone, (int)MoneyType.godStone);
                        effectStep = 3;
                    } else {
                        effectStep = 3;
                    }
                }
            }
        }

        if(dropMeetCount > 0 || dropGoldCount > 0 || dropGodStoneCount > 0) {
            if(dropItemDelayTime <= dropItemDelayTimer) {
                // Gold
                var dropType = (int)MoneyType.meet;
                // Weights the pick by the remaining counts. With gold 4, meet 0 and godStone 1,
                // indices 1–4 pick gold and index 5 picks godStone.
                var dropIndex = Util.Rand(1, dropGoldCount + dropMeetCount + dropGodStoneCount);
                if(dropIndex <= dropGoldCount) {
                    dropGoldCount--;
                    dropType = (int)MoneyType.gold;
                }
                // Meet
                else if(dropIndex <= dropGoldCount + dropMeetCount) {
                    dropMeetCount--;
                    dropType = (int)MoneyType.meet;
                }
                // GodStone
                else if(dropIndex <= dropGoldCount + dropMeetCount + dropGodStoneCount) {
                    dropGodStoneCount--;
                    dropType = (int)MoneyType.godStone;
                }



                EffectObject dropEffect = EffectObjectPool.Instance.ShowObject(EffectType.dropItem, null, null);
                dropEffect.cachedTransform.localScale = Vector3.one * (ownerMonster.isBoss ? 1.5f : 1f);
                dropEffect.cachedTransform.position = ownerMonster.GetHitPosition();
                ((DropItemEffect)dropEffect).StartPopEffect(dropType);

                dropItemDelayTime = Util.RandFloat(fixdropItemDelayTime - (fixdropItemDelayTime * 0.4f), fixdropItemDelayTime + (fixdropItemDelayTime * 0.4f));
                dropItemDelayTimer = 0;
            }
        }


        if(!ownerMonster.isBoss) {
            // hide monster 
            if(ownerMonster.modelSkeleton.skeleton.a > 0f) {
                // Lowers alpha by 5 per second, so a fully opaque monster fades out in 0.2 s and
                // never goes below 0.
                ownerMonster.modelSkeleton.skeleton.a = Mathf.Max(ownerMonster.modelSkeleton.skeleton.a - Time.deltaTime * 5f, 0f);
            }
        } else {
            // The boss model sinks to −4 local units along a sine ease-out as the timer runs
            // through the state length.
            ownerMonster.modelParent.localPosition = new Vector3(0, -4 * Ease.sineOut(mStateTimer / mStateTime), 0);
        }

        // Fires 2 s before the end, which is 4 s for a boss. For others 0.6 − 2 is negative, so it
        // fires on the first update and sets isEnd at once.
        if(!isShowPopupCheck && mStateTimer > mStateTime - 2f) {
            isShowPopupCheck = true;

            if(ownerMonster.isBoss) {
                if(UnityEngine.Advertisements.Advertisement.IsReady()) {
                    // The popup shows the godStone reward. Its first callback plays a rewarded ad,
                    // and a finished view counts the ad and grants meet, gold and godStone again.
                    // Any ad result, or the second callback, sets isEnd.
                    PopupUI.ShowSuccessPopup(
                        string.Format("+{0}", ownerMonster.godStone),
                        LangPack.Get("success_boss"),
                        () => {
                            UnityEngine.Advertisements.ShowOptions onoptions = new UnityEngine.Advertisements.ShowOptions();
                            onoptions.resultCallback = (UnityEngine.Advertisements.ShowResult result) => {
                                Debug.Log("result : " + result);
                                if(result == UnityEngine.Advertisements.ShowResult.Finished) {
                                    UserRecord.huntingRecord.adShowCount++;
                                    UserRecord.wealthRecord.IncreaseWealth(ownerMonster.meet, ownerMonster.gold, ownerMonster.godStone, "1");
                                }
                                isEnd = true;
                            };
                            UnityEngine.Advertisements.Advertisement.Show("rewardedVideoZone", onoptions);
                        },
                        () => {
                            isEnd = true;
                        },
                        SA_Singleton<UIManager>.Instance.transform);
                } else {
                    // Without a ready ad, the stage is cleared and the monster deactivated here.
                    // Setting isEnd also lets OnEnd run.
                    SA_Singleton<GameSystem>.Instance.StageClear();
                    ownerMonster.DeactiveMonster();
                    isEnd = true;

                    Debug.Log("Advertisement is Not Ready");
                }


                SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.boss_captured.ToString());
            } else {
                isEnd = true;
            }

        }





    }

    public override void SetStateID() {
        stateID = FSM_STATE.FSM_STATE_ID_DIE;
    }

    public override bool Transition(CFSMMsg FSMMsg, out FSM_STATE nextStateID) {
        // The out value is assigned before any return and mirrors the message's input ID. The
        // change is refused until the step has ended.
        nextStateID = (FSM_STATE)FSMMsg.mInputID;

        if(stateStepID != STATE_STEP.STATE_STEP_END) {
            return false;
        }


        return true;
    }






}
