/// <summary>
/// Shared base for monster states. It lazily casts the FSM owner to a MonsterObject and caches the
/// wall message UI.
/// </summary>
public abstract class CState_Monster_base : CState {
    private MonsterObject mOwnerMonster;
    /// <summary>
    /// Static, so one MessageUI lookup is shared by every monster state.
    /// </summary>
    private static MessageUI mMessageUI;

    protected CState_Monster_base() {
    }


    protected MonsterObject ownerMonster {
        get {
            if(mOwnerMonster == null) {
                mOwnerMonster = (MonsterObject)ownerFSM.ownerObject;
            }

            return mOwnerMonster;
        }

    }

    protected MessageUI messageUI {
        get {
            if(mMessageUI == null) {
                mMessageUI = SA_Singleton<UIManager>.Instance.wallUI.messageUI;
            }

            return mMessageUI;
        }
    }
}
