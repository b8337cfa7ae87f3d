/*
 * Static helpers for a Unity game: index and range checks, packing two 16-bit values into one int,
 * Transform hierarchy searches, layer bit masks, prefab loading from Resources with instantiation,
 * transform resets, solid-colour textures, time conversion, and AnimationCurve text
 * round-tripping. The vector, colour and StringBuilder builders reuse one static instance per
 * type, shared by every caller. The loading helpers chain LoadPrefab or Resources.Load into Clone,
 * and each step returns null on failure. The searches differ in whether they test the start
 * object, how deep they go, and whether inactive objects stop them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

public class Util
{
    //===================================================================================
    #region Static Functions
    //===================================================================================

    public static Vector2 GetVector2(float x, float y)
    {
        _vec2.x = x;
        _vec2.y = y;

        return _vec2;
    }
    /// <summary>
    /// z defaults to 0, so GetVector3(1, 2) gives (1, 2, 0).
    /// </summary>
    public static Vector3 GetVector3(float x, float y, float z = 0f)
    {
        _vec3.x = x;
        _vec3.y = y;
        _vec3.z = z;

        return _vec3;
    }
    public static Vector4 GetVector4(float x, float y, float z, float w)
    {
        _vec4.x = x;
        _vec4.y = y;
        _vec4.z = z;
        _vec4.w = w;

        return _vec4;
    }
    public static Color GetColor(float r, float g, float b, float a)
    {
        _color.r = r;
        _color.g = g;
        _color.b = b;
        _color.a = a;

        return _color;
    }
    public static Color32 GetColor32(byte r, byte g, byte b, byte a)
    {
        _color32.r = r;
        _color32.g = g;
        _color32.b = b;
        _color32.a = a;

        return _color32;
    }

    /// <summary>
    /// StringBuilder 객체를 반환한다.
    /// </summary>
    public static StringBuilder GetStringBuilder()
    {
        if (_sb == null)
        {
            _sb = new StringBuilder();
        }

        _sb.Length = 0;

        return _sb;
    }

    /// <summary>
    /// 입력된 string Arguments을 합쳐서 반환한다.
    /// </summary>
    public static string GetString(params string[] args)
    {
        _sb = GetStringBuilder();

        foreach (var a in args)
        {
            _sb.Append(a);
        }

        return _sb.ToString();
    }

    /// <summary>
    /// 해당 index가 컬렉션 배열의 범위내에 있는지 확인한다.
    /// </summary>
    public static bool OutOfRange(int index, ICollection collection)
    {
        if (collection == null)
            return true;

        return OutOfRange(index, collection.Count);
    }
    /// <summary>
    /// 해당 index가 컬렉션 배열의 범위내에 있는지 확인한다.
    /// </summary>
    public static bool OutOfRange(int x, int y, ICollection collection)
    {
        if (collection == null)
            return true;

        // x is the row and y the column. A two-dimensional array gives its row length; any other
        // collection is one row.
        Array array = collection as Array;
        int width = array != null && array.Rank == 2 ? array.GetLength(1) : collection.Count;
        // For a 3×4 array, width is 4 and Count (the total length) is 12. (2, 3) maps to 11 and is
        // in range; (3, 0) maps to 12 and is out; (0, 4) fails the column check. For any other
        // collection width equals Count, so only row 0 can pass.
        return OutOfRange(y, width) || OutOfRange(x * width + y, collection.Count);
    }
    /// <summary>
    /// 해당 index가 count를 초과하였는지 판단한다.
    /// </summary>
    public static bool OutOfRange(int index, int count)
    {
        return (index < 0 || count <= index);
    }
    /// <summary>
    /// 해당 index가 콜렉션의 마지막인지 확인한다.
    /// </summary>
    public static bool IsLast(int index, ICollection collection)
    {
        return index >= collection.Count - 1;
    }
    /// <summary>
    /// 해당 콜렉션이 null이거나 count가 0인지 판단한다.
    /// </summary>
    public static bool IsNullOrEmpty(ICollection collection)
    {
        return (collection == null || collection.Count == 0);
    }

    /// <summary>
    /// 해당 입력이 Min 이상이고 Max 이하이면 true.
    /// </summary>
    public static bool IsInner(int val, int min, int max)
    {
        return (val >= min && val <= max);
    }

    /// <summary>
    /// 해당 입력이 Min 이상이고 Max 이하이면 true.
    /// </summary>
    public static bool IsInner(float val, float min, float max)
    {
        return (val >= min && val <= max);
    }

    /// <summary>
    /// LParam을 반환한다.
    /// </summary>
    public static int GetLParam(int val)
    {
        return (val >> 16);
    }
    /// <summary>
    /// LParam을 설정한다.
    /// </summary>
    public static int SetLParam(int param, int val)
    {
        return GetParam(val, GetRParam(param));
    }
    /// <summary>
    /// RParam을 반환한다.
    /// </summary>
    public static int GetRParam(int val)
    {
        return (val & 0xFFFF);
    }
    /// <summary>
    /// RParam을 설정한다.
    /// </summary>
    public static int SetRParam(int param, int val)
    {
        return GetParam(GetLParam(param), val);
    }
    /// <summary>
    /// 왼쪽,오른쪽 파라메타얼 얻어온다.
    /// </summary>
    public static int GetParam(int l, int r)
    {
        return ((l << 16) | r);
    }

    /// <summary>
    /// 해당 시작 시간으로부터 duration이 경과되었는지 확인한다.
    /// </summary>
    public static bool IsPassTime(float startTime, float duration)
    {
        return (Time.time - startTime) > duration;
    }

    /// <summary>
    /// PosY를 0으로 해서 반환한다.
    /// </summary>
    public static Vector3 GetXToZ(Vector3 pos)
    {
        return Util.GetVector3(pos.x, 0, pos.z);
    }

    /// <summary>
    /// 선언된 Field들을 Null 상태로 만든다!
    /// </summary>
    public static void DestroyFields<T>(T inst)
    {
        DestroyFields<T>(inst, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    }
    /// <summary>
    /// Reflects over typeof(T), not the runtime type of inst, and sets each field it reports for
    /// flags to null.
    /// </summary>
    public static void DestroyFields<T>(T inst, BindingFlags flags)
    {
        Type type = typeof(T);
        if (type == null)
        {
            Debug.Log("type is null // Name : " + inst.ToString());

            return;
        }


        var properties = type.GetFields(flags);

        foreach (var p in properties)
        {
            p.SetValue(inst, null);
        }
    }

    /// <summary>
    /// Transform의 tag와 같은 tag를 가진 Transform을 반환한다.
    /// </summary>
    public static Transform FindWithTag(Transform parent, string tag)
    {
        foreach (Transform item in parent)
        {
            if (item.CompareTag(tag))
                return item;
        }

        return null;
    }
    /// <summary>
    /// 재귀방식으로 Transform의 tag와 같은 tag를 가진 Transform을 반환한다.
    /// </summary>
    public static Transform FindRecursiveWithTag(Transform parent, string tag)
    {
        // 나 자신 확인 !!
        if (parent.CompareTag(tag))
            return parent;

        // 나 자신에 대하여 재귀호출 한다 !
        foreach (Transform item in parent)
        {
            Transform trans = FindRecursiveWithTag(item, tag);
            if (trans != null)
                return trans;
        }

        return null;
    }

    /// <summary>
    /// 대상 오브젝트의 하위 컴포넌트를 찾는다.
    /// </summary>
    public static T FindComponentInChildren<T>(GameObject go) where T : Component
    {
        var hits = go.GetComponentsInChildren<T>();
        for (int i = 0; i < hits.Length; i++)
        {
            var hit = hits[i];
            if (hit is T)
            {
                return hits[i];
            }
        }

        return (T)((object)null);
    }

    /// <summary>
    /// 대상 오브젝트의 컴포넌트를 찾는다. add가 설정되어있으면 컴포넌트가 없을 경우 컴포넌트를 추가한다.
    /// </summary>
    public static T FindComponent<T>(GameObject go, bool add = true) where T : Component
    {
        var component = go.GetComponent<T>();
        if (component == null && add == true)
            component = go.AddComponent<T>();

        return component;
    }
    /// <summary>
    /// Linear scan of array, comparing each element to target with ==; returns true on the first
    /// match.
    /// </summary>
    public static bool Find<T>(T target, T[] array) where T : Component
    {
        foreach (var elem in array)
        {
            if (target == elem)
                return true;
        }

        return false;
    }

    /// <summary>
    /// parent.Find looks only at direct children (or a slash-separated path), so all of parent's
    /// children are checked before recursing into each one. parent's own name is never compared,
    /// and a null or empty name returns null at once.
    /// </summary>
    public static Transform FindRecursive(Transform parent, string name)
    {
        // 유효한 이름인지 확인한다.
        if (string.IsNullOrEmpty(name))
            return null;

        // 나 자신 확인 !!
        Transform trans = parent.Find(name);
        if (trans != null)
            return trans;

        // 나 자신에 대하여 재귀호출 한다 !
        foreach (Transform item in parent)
        {
            trans = FindRecursive(item, name);
            if (trans != null)
                return trans;
        }

        return null;
    }
    /// <summary>
    /// Unlike FindRecursive, this compares target's own name first and stops at any object whose
    /// activeSelf is false. Names inside an inactive subtree are not found, even if those children
    /// are themselves active.
    /// </summary>
    public static Transform FindActiveDownward(Transform target, string name)
    {
        if (target == null)
            return null;

        if (target.gameObject.activeSelf == false)
            return null;

        if (string.Equals(target.name, name))
            return target;

        foreach (Transform item in target)
        {
            Transform trans = FindActiveDownward(item, name);
            if (trans != null)
                return trans;
        }

        return null;
    }

    /// <summary>
    /// Gathers every active descendant with the given name, listing each child before its own
    /// descendants; target itself is not compared. Returns null for a null or inactive target and
    /// an empty array when nothing matches, which is why the recursive result is null-checked.
    /// </summary>
    public static Transform[] FindActiveDownwards(Transform target, string name)
    {
        if (target == null)
            return null;

        if (target.gameObject.activeSelf == false)
            return null;

        List<Transform> tList = new List<Transform>();

        foreach (Transform item in target)
        {
            if (item.gameObject.activeSelf && string.Equals(item.name, name))
            {
                tList.Add(item);
            }

            Transform[] tArray = FindActiveDownwards(item, name);
            if (tArray != null)
            {
                tList.AddRange(tArray);
            }
        }

        return tList.ToArray();
    }

    #region Layer Func
    /// <summary>
    /// Converts a layer number into its bit: layer 8 is 1 &lt;&lt; 8 = 256.
    /// </summary>
    public static bool HasLayer(int mask, int layer)
    {
        return HasBit(mask, (1 << layer));
    }
    
    public static int AddLayer(int mask, int layer)
    {
        return AddBit(mask, (1 << layer));
    }

    /// <summary>
    /// True if any bit of bit is set in mask: HasBit(6, 3) is true because binary 110 and 011 share
    /// bit 2.
    /// </summary>
    public static bool HasBit(int mask, int bit)
    {
        return (0 != (mask & bit));
    }

    /// <summary>
    /// Requires every bit of bit to be set in mask: HasBitExact(6, 3) is false, since bit 1 of 3 is
    /// missing from 6.
    /// </summary>
    public static bool HasBitExact(int mask, int bit)
    {
        return (bit == (mask & bit));
    }

    public static int AddBit(int mask, int bit)
    {
        return (mask | bit);
    }
    /// <summary>
    /// Clears bit's bits from mask: SubBit(7, 2) is 5.
    /// </summary>
    public static int SubBit(int mask, int bit)
    {
        return (mask & ~bit);
    }

    public static int LayerToMask(int layer)
    {
        return (1 << layer);
    }

    /// <summary>
    /// Looks up the string as a layer name. LayerMask.NameToLayer returns -1 for an unknown name,
    /// which becomes the empty mask 0 here.
    /// </summary>
    public static int TagToMask(string tag)
    {
        int layer = LayerMask.NameToLayer(tag);
        if (layer < 0)
            return 0;

        return (1 << layer);
    }
    #endregion

    /// <summary>
    /// 풀네임 방식으로 경로를 입력해서 Prefab을 로드한다.
    /// </summary>
    public static GameObject LoadPrefab(string fullName)
    {
        GameObject _prefab = Resources.Load(fullName) as GameObject;

        if (_prefab == null)
        {
            Debug.LogError("Resources.Load() is failed !! / fullName = " +fullName);

            return null;
        }

        return _prefab;
    }

    /// <summary>
    /// Transform을 복제해서 반환한다.
    /// </summary>
    public static Transform Clone(Transform prefab, Vector3 pos, Quaternion rot)
    {
        GameObject _clone = GameObject.Instantiate(prefab.gameObject, pos, rot) as GameObject;

        if (_clone == null)
        {
            Debug.LogError("Object.Instantiate() is failed !!");

            return null;
        }

        return _clone.transform;
    }
    /// <summary>
    /// Transform을 복제해서 반환한다.<br></br>
    /// Position : Vecto3.zero<br></br>
    /// Rotation : Quaternion.identity
    /// </summary>
    public static Transform Clone(Transform prefab)
    {
        return Clone(prefab, Vector3.zero, Quaternion.identity);
    }

    /// <summary>
    /// GameObject를 복제해서 반환한다.
    /// </summary>
    public static GameObject Clone(GameObject prefab)
    {
        if (prefab == null)
            return null;

        GameObject _clone = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;

        if (_clone == null)
        {
            Debug.LogError("Object.Instantiate() is failed !!");

            return null;
        }

        return _clone;
    }

    /// <summary>
    /// MonoBehaviour를 Clone하여 그 결과를 반환한다.
    /// </summary>
    public static T Clone<T>(T t)  where T : MonoBehaviour
    {
        var clone = GameObject.Instantiate(t);

        if (clone == null)
        {
            Debug.LogError("Object.Instantiate() is failed !!");

            return (T)((object)null);
        }
    
        return clone;
    }

    /// <summary>
    /// fullName으로 Prefab 로드 및 Clone 반환
    /// </summary>
    public static GameObject LoadInstantiate(string fullName)
    {
        if (string.IsNullOrEmpty(fullName))
        {
            Debug.LogError("fullName is invalid !!");

            return null;
        }

        GameObject go = LoadPrefab(fullName);
        if (go == null)
        {
            return null;
        }

        return Clone(go);
    }

    /// <summary>
    /// fullName으로 Prefab 로드 및 Clone 반환
    /// </summary>
    public static T LoadInstantiate<T>(string fullName) where T : MonoBehaviour
    {
        if (string.IsNullOrEmpty(fullName))
        {
            Debug.LogError("fullName is invalid !!");

            return (T)((object)null);
        }

        T t = Resources.Load<T>(fullName);
        if(t == null)
        {
            return (T)((object)null);
        }

        return Clone<T>(t);
    }

    /// <summary>
    /// GameObject의 Layer를 설정하고 전체하위에 대한 Layer를 설정한다.
    /// </summary>
    public static void SetLayerChildAll(GameObject go, int layer)
    {
        go.layer = layer;

        // 1. 모든 자식 GameObject를 불러옴.
        int _childCount = go.transform.childCount;
        if (_childCount <= 0)
            return;

        // 2. 자식의 수만큼 반복하여 자식의 레이어도 Fx 변경.
        for (int i = (_childCount - 1); i >= 0; --i)
        {
            GameObject _child = go.transform.GetChild(i).gameObject;
            Util.SetLayerChildAll(_child, layer);

            _child.gameObject.layer = layer;
        }
    }

    /// <summary>
    /// ParentTransform 하위 오브젝트 모두 삭제.
    /// </summary>
    public static void DestroyChildAll(Transform parentTrans)
    {
        int _childCount = parentTrans.childCount;
        for (int i = (_childCount - 1); i >= 0; --i)
        {
            GameObject.Destroy(parentTrans.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// The shorter overloads fill the missing arguments with the origin, identity rotation and unit
    /// scale; the Local family below does the same.
    /// </summary>
    public static void TransformIdentity(Transform parent, Transform trans)
    {
        TransformIdentity(parent, trans, Vector3.zero, Quaternion.identity, Vector3.one);
    }
    public static void TransformIdentity(Transform parent, Transform trans, Vector3 position)
    {
        TransformIdentity(parent, trans, position, Quaternion.identity, Vector3.one);
    }
    public static void TransformIdentity(Transform parent, Transform trans, Vector3 position, Quaternion rotate)
    {
        TransformIdentity(parent, trans, position, rotate, Vector3.one);
    }
    /// <summary>
    /// Reparents first, then sets world position and rotation, so the final pose does not depend on
    /// where the new parent sits. Only the scale is local.
    /// </summary>
    public static void TransformIdentity(Transform parent, Transform trans, Vector3 position, Quaternion rotate, Vector3 scale)
    {
        trans.parent = parent;
        trans.position = position;
        trans.rotation = rotate;
        trans.localScale = scale;
    }

    /// <summary>
    /// trans를 특정 기준으로 초기화한다.
    /// </summary>
    public static void TransformIdentityLocal(Transform parent, Transform trans)
    {
        TransformIdentityLocal(parent, trans, Vector3.zero, Quaternion.identity, Vector3.one);
    }
    public static void TransformIdentityLocal(Transform parent, Transform trans, Vector3 position)
    {
        TransformIdentityLocal(parent, trans, position, Quaternion.identity, Vector3.one);
    }
    public static void TransformIdentityLocal(Transform parent, Transform trans, Vector3 position, Quaternion rotate)
    {
        TransformIdentityLocal(parent, trans, position, rotate, Vector3.one);
    }
    /// <summary>
    /// Sets position and rotation relative to the new parent, so TransformIdentityLocal(parent,
    /// child) puts child exactly on parent's pivot.
    /// </summary>
    public static void TransformIdentityLocal(Transform parent, Transform trans, Vector3 position, Quaternion rotate, Vector3 scale)
    {
        trans.parent = parent;
        trans.localPosition = position;
        trans.localRotation = rotate;
        trans.localScale = scale;
    }

    /// <summary>
    /// 특정 색상을 가진 Texture2D 생성
    /// </summary>
    public static Texture2D CreateColorTexture(int width, int height, Color color)
    {
        Texture2D result = new Texture2D(width, height, TextureFormat.RGB24, false);
        if (result != null)
        {
            result.wrapMode = TextureWrapMode.Repeat;
            for (int x = 0; x < result.width; ++x)
            {
                for (int y = 0; y < result.height; ++y)
                {
                    result.SetPixel(x, y, color);
                }
            }
            result.Apply();
            return result;
        }
        return null;
    }

    /// <summary>
    /// 초를 Hour/Min/Second로 변환하여 반환한다.
    /// </summary>
    public static TimeSpan GetTimeSpan(int seconds)
    {
        var hour = seconds / 3600;
        var min = (seconds - hour * 3600) / 60;
        var sec = seconds - hour * 3600 - min * 60;

        return new TimeSpan(hour, min, sec);
    }
    #endregion


    /// <summary>
    /// Animation Curve To String
    /// </summary>
    public static string AnimationCurveToString(AnimationCurve _curve)
    {
        string _result = ((int)_curve.preWrapMode).ToString() + "/" + ((int)_curve.postWrapMode).ToString();
        foreach (Keyframe _key in _curve.keys)
        {
            _result += "/" + _key.time.ToString(CultureInfo.InvariantCulture) + "," + _key.value.ToString(CultureInfo.InvariantCulture) + "," + _key.inTangent.ToString(CultureInfo.InvariantCulture) + "," + _key.outTangent.ToString(CultureInfo.InvariantCulture) + "," + (int)_key.tangentMode;
        }

        return _result;
    }

	/// <summary>
    /// String To Animation Curve
    /// </summary>
    public static AnimationCurve StringToAnimationCurve(string _str)
    {
        AnimationCurve _curve = new AnimationCurve();
        if (string.IsNullOrEmpty(_str))
        {
            return _curve;
        }

        string[] _preStrs = _str.Split(new char[] { '/' });
        for (int i = 0, _ie = _preStrs.Length; i < _ie; ++i)
        {
            if (i == 0)
            {
                _curve.preWrapMode = (WrapMode)Convert.ToInt32(_preStrs[i]);
            }
            else if (i == 1)
            {
                _curve.postWrapMode = (WrapMode)Convert.ToInt32(_preStrs[i]);
            }
            else
            {
                string[] _keyframeStrs = _preStrs[i].Split(new char[] { ',' });
                if (_keyframeStrs.Length < 5)
                {
                    continue;
                }

                Keyframe _key = new Keyframe();
                _key.time = (float)Convert.ToDouble(_keyframeStrs[0], CultureInfo.InvariantCulture);
                _key.value = (float)Convert.ToDouble(_keyframeStrs[1], CultureInfo.InvariantCulture);
                _key.inTangent = (float)Convert.ToDouble(_keyframeStrs[2], CultureInfo.InvariantCulture);
                _key.outTangent = (float)Convert.ToDouble(_keyframeStrs[3], CultureInfo.InvariantCulture);
                _key.tangentMode = Convert.ToInt32(_keyframeStrs[4]);

                _curve.AddKey(_key);
            }
        }

        return _curve;
    }

    public class Math
    {
        /// <summary>
        /// Subtracts but never goes below zero: MinusZero(3, 5) is 0 and MinusZero(5, 3) is 2.
        /// </summary>
        public static int MinusZero(int lhs, int rhs)
        {
            return (lhs - rhs <= 0) ? 0 : lhs - rhs;
        }
        /// <summary>
        /// Adds but caps the result at max: PlusMax(8, 5, 10) is 10, and PlusMax(2, 3, 10) is 5;
        /// the float overload behaves the same way.
        /// </summary>
        public static int PlusMax(int lhs, int rhs, int max)
        {
            return (lhs + rhs >= max) ? max : lhs + rhs;
        }
        public static float PlusMax(float lhs, float rhs, float max)
        {
            return (lhs + rhs >= max) ? max : lhs + rhs;
        }
    }

    #region Filed

    /// <summary>
    /// Scratch values reused by the Get* builders. Each call overwrites them, and callers receive
    /// copies.
    /// </summary>
    private static Vector2 _vec2 = Vector2.zero;
    private static Vector3 _vec3 = Vector3.zero;
    private static Vector4 _vec4 = Vector4.zero;
    private static Color _color = Color.black;
    private static Color32 _color32;

    /// <summary>
    /// _sb 객체는 Util 클래스에서 밖에 사용하지 못하게 보호수준을 Private으로 한다.
    /// 만약, 그러한 기능이 필요하다면 StringBuilder Getter를 활용하는 형태로 그 기능을 만든다.
    /// </summary>
    private static StringBuilder _sb = new StringBuilder();

    #endregion
}
