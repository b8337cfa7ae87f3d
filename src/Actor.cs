/*
 * Lazily caches this component's GameObject and Transform and exposes their position, rotation,
 * scale, parent and layer as plain properties that read and write through the cached Transform, so
 * callers avoid repeated component lookups.
 */
using System;
using UnityEngine;

public class Actor:MonoBehaviour
{
    GameObject _cachedgameObject;
    /// <summary>
    /// Filled on first read; later reads return the stored reference without calling the gameObject
    /// property again.
    /// </summary>
    public GameObject cachedGameObject { get { if (_cachedgameObject == null) _cachedgameObject = this.gameObject; return _cachedgameObject; } }

    Transform _cachedTransform;
    public Transform cachedTransform { get { if (_cachedTransform == null) _cachedTransform = transform; return _cachedTransform; } }

    public Transform root { get { return cachedTransform.root; } }
    public Transform parent { set { cachedTransform.parent = value; } get { return cachedTransform.parent; } }
    /// <summary>
    /// Returns an empty string rather than null when the object has no parent.
    /// </summary>
    public string parentName { get { return parent == null ? String.Empty : parent.name; } }
    public Vector3 position { set { cachedTransform.position = value; } get { return cachedTransform.position; } }
    public Quaternion rotation { set { cachedTransform.rotation = value; } get { return cachedTransform.rotation; } }
    public Vector3 forward { set { cachedTransform.forward = value; } get { return cachedTransform.forward; } }
    public Vector3 localPosition { set { cachedTransform.localPosition = value; } get { return cachedTransform.localPosition; } }
    public Quaternion localRotation { set { cachedTransform.localRotation = value; } get { return cachedTransform.localRotation; } }
    public Vector3 localScale { set { cachedTransform.localScale = value; } get { return cachedTransform.localScale; } }
    /// <summary>
    /// Unlike the other properties, this goes through gameObject directly instead of the cached
    /// reference.
    /// </summary>
    public int layer { set { gameObject.layer = value; } get { return gameObject.layer; } }
}
