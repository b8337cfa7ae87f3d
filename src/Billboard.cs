using UnityEngine;

/// <summary>
/// Attaching this script to an object will make it always face the camera, sort of like a billboard.
/// Great for floating labels.
/// </summary>

[AddComponentMenu("ZaldaTec/GUI/Billboard")]
public class Billboard : MonoBehaviour
{
    public Transform _target;

    [SerializeField] bool mInverse = false;
    Quaternion mCamRotation;
    bool mDirty = true;

    /// <summary>
    /// Whether the billboard will face the opposite direction instead.
    /// </summary>

    public bool inverse
    {
        get
        {
            return mInverse;
        }
        set
        {
            if (mInverse != value)
            {
                mInverse = value;
                mDirty = true;
                UpdateRotation();
            }
        }
    }

    /// <summary>
    /// Camera's rotation is cached.
    /// </summary>

    public Quaternion rotation
    {
        get
        {
            if (mDirty) UpdateRotation();
            return mCamRotation;
        }
    }

    /// <summary>
    /// Update the rotation based on settings.
    /// </summary>

    void UpdateRotation()
    {
        // With no target and no main camera, nothing is computed and mDirty stays true, so the
        // next Update tries again.
        if (_target == null)
        {
            if (Camera.main != null)
                _target = Camera.main.transform;
            else
                return;
        }
        

        // Inverse looks along the target's back vector, facing the opposite way. Otherwise it
        // copies the target's rotation and stays parallel to the camera plane instead of pointing
        // at its position.
        if (mInverse)
        {
            transform.LookAt(transform.position + _target.rotation * Vector3.back, _target.rotation * Vector3.up);
            mCamRotation = transform.rotation;
        }
        else mCamRotation = _target.rotation;

        mDirty = false;
    }

    private void Update()
    {
        // mDirty is cleared after the first successful computation and is set again only when
        // inverse changes. Until then the cached rotation is applied every frame, even if the
        // target turns.
        if (mDirty) UpdateRotation();
        transform.rotation = mCamRotation;
    }
}
