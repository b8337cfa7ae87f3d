/*
 * Wraps a serialized array so callers can index it like a plain array. An out-of-range index or an
 * unassigned array logs an error instead of throwing: reads then return default(T) and writes are
 * dropped.
 */
using UnityEngine;

[System.Serializable]
public class Arrangement<T>
{

    [SerializeField]
    private T[] elements = null;


    public Arrangement()
    {

    }

    //============================================================
    // 인덱서 : 배열 안의 요소를 참조하는 방식이 일반 배열과 유사해짐.
    //============================================================
    public T this[int i]
    {
        get
        {
            // Util.OutOfRange is true for a negative index, for an index at or past the array
            // length, and for a null array.
            if (Util.OutOfRange(i, elements) == true)
            {
                Debug.LogError("elements is OutOfRange // Index : " + i);
                return default(T);
            }

            return elements[i];
        }
        set
        {
            if (Util.OutOfRange(i, elements) == true)
            {
                Debug.LogError("elements is OutOfRange // Index : " + i);

                return;
            }

            elements[i] = value;
        }
    }

    /// <summary>
    /// Reads elements directly, so the array must be assigned; the indexer's range check does not
    /// cover this property.
    /// </summary>
    public int Length
    {
        get { return elements.Length; }
    }
}
