// Stand-in for spine-unity 2.x (Spine's Unity components, plain stand-in): SkeletonRenderer, SkeletonAnimation
// and BoneFollower. Each renderer holds a blank placeholder skeleton (see Skeleton.cs) from construction on, and
// makes sure its GameObject has a Renderer (the game sets renderer.sortingOrder). The animation state advances
// on the frame loop in SkeletonAnimation.Update by Time.deltaTime * timeScale.
using UnityEngine;

public class SkeletonRenderer : MonoBehaviour
{
    public Spine.Skeleton skeleton;

    public SkeletonRenderer() { Build(); }

    protected virtual void Build() { skeleton = new Spine.Skeleton(new Spine.SkeletonData()); }

    // Rebuilds the skeleton (and animation state) from the data, dropping what was set on the old ones.
    public virtual void Reset()
    {
        Build();
        EnsureRenderer();
    }

    protected virtual void Awake() { EnsureRenderer(); }

    void EnsureRenderer()
    {
        if (GetComponent<Renderer>() == null) gameObject.AddComponent<Renderer>();
    }
}

public class SkeletonAnimation : SkeletonRenderer
{
    public Spine.AnimationState state;
    public float timeScale = 1;

    protected override void Build()
    {
        base.Build();
        state = new Spine.AnimationState(new Spine.AnimationStateData(skeleton.data));
    }

    protected virtual void Update()
    {
        state.Update(Time.deltaTime * timeScale);
    }
}

public class BoneFollower : MonoBehaviour
{
    public SkeletonRenderer skeletonRenderer;
    public string boneName;
    public bool followBoneRotation = true; // the placeholder bones are never rotated
    public bool followZPosition = true;

    protected virtual void Update()
    {
        if (skeletonRenderer == null || skeletonRenderer.skeleton == null || string.IsNullOrEmpty(boneName)) return;
        Spine.Bone bone = skeletonRenderer.skeleton.FindBone(boneName);
        Transform skeletonTransform = skeletonRenderer.transform;
        if (transform.parent == skeletonTransform)
            transform.localPosition = new Vector3(bone.WorldX, bone.WorldY, followZPosition ? 0f : transform.localPosition.z);
        else
        {
            Vector3 p = skeletonTransform.position + new Vector3(bone.WorldX, bone.WorldY, 0f);
            if (!followZPosition) p.z = transform.position.z;
            transform.position = p;
        }
    }
}
