using UnityEngine;
using TabTale.Zenmenia;

public class GameMakeupController:TabTale.GameView
{
    [Inject]public CocoMakeupPaintKit MakeupKit{ get; set; }

    public CocoMakeupPaintKit MainMakeupKit { get; set; }

    private Transform mMakeupTarget;
    private MeshCollider mMeshCollider;

    public Transform MakeupTargetTrans{
        get{ return mMakeupTarget; }
    }

    /// <summary>
    /// A null target is ignored and leaves any previous target and kit in place.
    /// </summary>
    public void SetMakeupTarget(Transform pTarget,string pMaterialProperty = null){
        if (pTarget == null) {
            return;
        }
        mMakeupTarget = pTarget;
        // Replaces the collider of the previous call with a new MeshCollider, built from the
        // skinned mesh's shared mesh, so the surface can be hit for painting.
        if (mMeshCollider != null) {
            Destroy (mMeshCollider);
        }
        mMeshCollider = mMakeupTarget.gameObject.AddComponent<MeshCollider> ();
        SkinnedMeshRenderer render = mMakeupTarget.GetComponent<SkinnedMeshRenderer> ();
        mMeshCollider.sharedMesh = render.sharedMesh;
        // Replaces the injected kit with one bound to this target.
        MakeupKit = new CocoMakeupPaintKit (mMakeupTarget.gameObject,pMaterialProperty);
    }

    public void ResetAll()
    {
        if (MakeupKit == null) {
            return;
        }
        MakeupKit.Reset ();
    }
}
