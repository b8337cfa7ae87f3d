// Stand-in for PathologicalGames' SpawnPool (global namespace): a pool of instances of the prefabs the scene
// gives it, reusing despawned instances.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpawnPool : MonoBehaviour
{
    public List<Transform> prefabs = new List<Transform>();
    readonly List<KeyValuePair<Transform, Transform>> spawned = new List<KeyValuePair<Transform, Transform>>();
    readonly List<KeyValuePair<Transform, Transform>> despawned = new List<KeyValuePair<Transform, Transform>>();

    public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
    {
        Transform prefab = prefabs.FirstOrDefault(p => p.name == prefabName);
        if (prefab == null)
        {
            Debug.LogError("SpawnPool " + name + ": no prefab named " + prefabName);
            return null;
        }
        Transform instance = Spawn(prefab);
        instance.position = pos;
        instance.rotation = rot;
        return instance;
    }

    public Transform Spawn(Transform prefab)
    {
        var entry = despawned.FirstOrDefault(e => e.Key == prefab);
        if (entry.Value != null)
            despawned.Remove(entry);
        else
            entry = new KeyValuePair<Transform, Transform>(prefab, Object.Instantiate(prefab));
        entry.Value.parent = transform;
        entry.Value.gameObject.SetActive(true);
        spawned.Add(entry);
        return entry.Value;
    }

    public void Despawn(Transform instance, float seconds)
    {
        StartCoroutine(DespawnLater(instance, seconds));
    }

    IEnumerator DespawnLater(Transform instance, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Despawn(instance);
    }

    void Despawn(Transform instance)
    {
        int i = spawned.FindIndex(e => e.Value == instance);
        if (i < 0) return;
        despawned.Add(spawned[i]);
        spawned.RemoveAt(i);
        instance.gameObject.SetActive(false);
        instance.parent = transform;
    }

    public void DespawnAll()
    {
        foreach (var entry in spawned.ToList()) Despawn(entry.Value);
    }
}
