using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A bare subclass so the destroyable singleton base can be exercised with a type of its own.
/// </summary>
public class Solo : SingletonMono_Destroyable<Solo> { }
/// <summary>
/// Has only a private constructor, yet Plain.Instance must still produce an object.
/// </summary>
public class Plain : Singleton<Plain> { Plain() { } }

public class ObjectHelperTests
{
    /// <summary>
    /// xUnit creates the class for each test, so every test gets a reset engine and fresh, empty
    /// data folders.
    /// </summary>
    public ObjectHelperTests()
    {
        Engine.Reset();
        Application.dataPath = Scene.NewFolder();
        Application.persistentDataPath = Scene.NewFolder();
    }

    static GameObject Go(string name, GameObject parent = null, string tag = "Untagged")
    {
        var go = new GameObject { name = name, tag = tag };
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// Registers an object with an Actor and one child under "P/p" for the loading tests.
    /// </summary>
    static GameObject Prefab()
    {
        var p = Go("p");
        p.AddComponent<Actor>();
        Go("kid", p);
        Engine.MakePrefab(p, "P/p");
        return p;
    }

    [Fact]
    public void FindHelpersSearchTheirOwnScope()
    {
        // Tree: root(R) holds a → x(T); the inactive b → x, y; and c(T) → x → x.
        var root = Go("root", null, "R");
        var a = Go("a", root);
        var ax = Go("x", a, "T");
        var b = Go("b", root);
        Go("x", b);
        Go("y", b);
        b.SetActive(false);
        var c = Go("c", root, "T");
        var cx = Go("x", c);
        var cxx = Go("x", cx);
        Transform r = root.transform;

        // FindWithTag looks only at direct children, so it finds c but neither the deeper tagged x
        // nor root.
        Assert.Same(c.transform, Util.FindWithTag(r, "T"));
        Assert.Null(Util.FindWithTag(r, "R"));
        // The recursive search checks the start itself first, then goes depth-first, reaching a's
        // x before c.
        Assert.Same(ax.transform, Util.FindRecursiveWithTag(r, "T"));
        Assert.Same(r, Util.FindRecursiveWithTag(r, "R"));
        // Name search returns the first depth-first match, accepts a path like "c/x", never
        // matches the start and returns null for "".
        Assert.Same(ax.transform, Util.FindRecursive(r, "x"));
        Assert.Same(cx.transform, Util.FindRecursive(r, "c/x"));
        Assert.Null(Util.FindRecursive(r, "root"));
        Assert.Null(Util.FindRecursive(r, ""));
        // FindActiveDownward includes the start but skips the inactive b, so "y" is not found.
        Assert.Same(r, Util.FindActiveDownward(r, "root"));
        Assert.Same(ax.transform, Util.FindActiveDownward(r, "x"));
        Assert.Null(Util.FindActiveDownward(r, "y"));
        // Collects every active match in depth-first order; from the inactive b it returns null
        // rather than an empty array.
        Assert.Equal(new[] { ax.transform, cx.transform, cxx.transform }, Util.FindActiveDownwards(r, "x"));
        Assert.Null(Util.FindActiveDownwards(b.transform, "x"));
        Assert.Empty(Util.FindActiveDownwards(r, "none"));
        b.name = "x";
        // Renaming the inactive b to "x" still leaves it out.
        Assert.Equal(new[] { ax.transform, cx.transform, cxx.transform }, Util.FindActiveDownwards(r, "x"));

        var hidden = b.AddComponent<Image>();
        var shown = cxx.AddComponent<Image>();
        // The image on inactive b is skipped; once root has its own, root's wins.
        Assert.Same(shown, Util.FindComponentInChildren<Image>(root));
        var own = root.AddComponent<Image>();
        Assert.Same(own, Util.FindComponentInChildren<Image>(root));
        // With false a missing component gives null; with the default, repeated calls return the
        // same instance.
        Assert.Null(Util.FindComponent<Text>(a, false));
        var t = Util.FindComponent<Text>(a);
        Assert.Same(t, Util.FindComponent<Text>(a));
        Assert.True(Util.Find(shown, new[] { hidden, shown }));
        Assert.False(Util.Find(own, new[] { hidden, shown }));

        // Layers are set through the inactive branch as well, down to y.
        Util.SetLayerChildAll(root, 5);
        Assert.Equal(new[] { 5, 5, 5 }, new[] { root.layer, cxx.layer, Util.FindRecursive(b.transform, "y").gameObject.layer });
        // Destruction is deferred: the child remains until the next frame.
        Util.DestroyChildAll(c.transform);
        Assert.Equal(1, c.transform.childCount);
        Engine.Frame(0);
        Assert.Equal(0, c.transform.childCount);
    }

    [Fact]
    public void LoadingAndCloningPrefabs()
    {
        var p = Prefab();
        // LoadPrefab returns the registered object itself; LoadInstantiate returns a copy named
        // with "(Clone)" and carrying its child.
        Assert.Same(p, Util.LoadPrefab("P/p"));
        Assert.Null(Util.LoadPrefab("P/none"));
        var go = Util.LoadInstantiate("P/p");
        Assert.Equal(("p(Clone)", 1), (go.name, go.transform.childCount));
        Assert.Null(Util.LoadInstantiate(""));
        Assert.Null(Util.LoadInstantiate("P/none"));
        // The generic form returns the component on the new copy, or null if the prefab lacks it.
        Actor actor = Util.LoadInstantiate<Actor>("P/p");
        Assert.NotSame(p, actor.gameObject);
        Assert.Null(Util.LoadInstantiate<Billboard>("P/p"));
        Assert.Null(Util.LoadInstantiate<Actor>(""));
        Assert.Null(Util.Clone((GameObject)null));

        var rot = Quaternion.Euler(0, 90, 0);
        // The clone is unparented, placed at the given world position, and turned so forward is
        // rot applied to Vector3.forward.
        Transform t = Util.Clone(go.transform.GetChild(0), new Vector3(1, 2, 3), rot);
        Assert.Equal((new Vector3(1, 2, 3), (Transform)null), (t.position, t.parent));
        Assert.Equal(rot * Vector3.forward, t.forward);
        Assert.NotSame(actor, Util.Clone(actor));

        // Called on a null reference it loads a new instance; on a live one it returns that one.
        Actor none = null;
        Assert.NotNull(none.CreateInstanceLoadPrefab("P/p"));
        Assert.Same(actor, actor.CreateInstanceLoadPrefab("P/p"));
        Object.Destroy(actor.gameObject);
        Engine.Frame(0);
        // After the object is destroyed and a frame passes, a distinct live instance is loaded.
        var fresh = actor.CreateInstanceLoadPrefab("P/p");
        Assert.True(fresh != null && !ReferenceEquals(fresh, actor));
        Assert.Null(none.CreateInstanceLoadPrefab("P/none"));
    }

    [Fact]
    public void TransformIdentityWorldAndLocal()
    {
        var parent = Go("parent");
        parent.transform.position = new Vector3(10, 0, 0);
        parent.transform.localScale = new Vector3(2, 2, 2);
        var t = Go("t").transform;
        t.localScale = new Vector3(5, 5, 5);
        // The given position is world space: t ends at (1,0,0) under the parent, with scale reset
        // to one.
        Util.TransformIdentity(parent.transform, t, new Vector3(1, 0, 0));
        Assert.Equal((parent.transform, new Vector3(1, 0, 0), Vector3.one), (t.parent, t.position, t.localScale));
        var u = Go("u").transform;
        // Here the position is local: 10 + 1 × 2 gives world x 12, and a 90° yaw turns forward to
        // +x.
        Util.TransformIdentityLocal(parent.transform, u, new Vector3(1, 0, 0), Quaternion.Euler(0, 90, 0));
        Assert.Equal((new Vector3(1, 0, 0), new Vector3(12, 0, 0)), (u.localPosition, u.position));
        Assert.Equal(new Vector3(1, 0, 0), u.forward);
    }

    [Fact]
    public void ColorTextureFillsEveryPixelWithoutAlpha()
    {
        // Every pixel gets the colour with alpha forced to 1, and wrap mode is Repeat.
        var tex = Util.CreateColorTexture(3, 2, new Color(1, .5f, 0, .2f));
        Assert.Equal((3, 2, TextureWrapMode.Repeat), (tex.width, tex.height, tex.wrapMode));
        Assert.Equal((new Color(1, .5f, 0, 1), new Color(1, .5f, 0, 1)), (tex.GetPixel(0, 0), tex.GetPixel(2, 1)));
    }

    [Fact]
    public void ArrangementIndexerChecksRange()
    {
        // A new arrangement has no storage, so reads give null and the write to 0 is dropped.
        var arr = new GameObjectArrangement();
        Assert.Null(arr[0]);
        arr[0] = Go("lost");
        // Reflection installs a two-slot backing array; writes to 2 and -1 are then ignored and
        // read back as null.
        typeof(Arrangement<GameObject>).GetField("elements", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(arr, new GameObject[2]);
        var go = Go("go");
        arr[1] = go;
        arr[2] = go;
        arr[-1] = go;
        Assert.Equal(new[] { null, go, null, null }, new[] { arr[0], arr[1], arr[2], arr[-1] });
        // An out-of-range read of a value-type arrangement gives the default, 0.
        Assert.Equal(0, new Arrangement<int>()[3]);
    }

    [Fact]
    public void SingletonsMakeOneAndForgetOnRequest()
    {
        var p = Plain.Instance;
        Assert.Same(p, Plain.Instance);
        // Dispose forgets the instance, so the next Instance builds a new one.
        p.Dispose();
        Assert.NotSame(p, Plain.Instance);

        var s = Solo.Instance;
        // The created host object is named "(singleton) Solo"; after Destroy, Instance still
        // returns the same object.
        Assert.Equal("(singleton) Solo", s.name);
        Assert.Same(s, Solo.Instance);
        s.Destroy();
        Assert.Same(s, Solo.Instance);

        Engine.Reset();
        // With two components added by hand, Instance returns the first and the second is not
        // removed.
        var first = Go("1").AddComponent<Solo>();
        Go("2").AddComponent<Solo>();
        Assert.Same(first, Solo.Instance);
        Assert.Equal(2, Object.FindObjectsOfType(typeof(Solo)).Length);
    }

    [Fact]
    public void BillboardFacesItsTarget()
    {
        // The camera must carry the "MainCamera" tag to be found as the billboard's default
        // target.
        var cam = Go("cam", null, "MainCamera");
        cam.AddComponent<Camera>();
        cam.transform.rotation = Quaternion.Euler(30, 45, 0);
        Vector3 look = cam.transform.forward;
        var board = Go("board").AddComponent<Billboard>();
        Engine.Frame(.1f);
        Assert.Equal(look, board.transform.forward);
        cam.transform.rotation = Quaternion.identity;
        Engine.Frame(.1f);
        Assert.Equal(look, board.transform.forward);
        // With inverse on, the board faces against the camera's current forward (0,0,1), giving
        // (0,0,-1).
        board.inverse = true;
        Engine.Frame(.1f);
        Assert.Equal(new Vector3(0, 0, -1), board.transform.forward);

        var other = Go("other").AddComponent<Billboard>();
        // With _target set to board, the second billboard ends up facing the same way as board.
        other._target = board.transform;
        Engine.Frame(.1f);
        Assert.Equal(new Vector3(0, 0, -1), other.transform.forward);
    }

    [Fact]
    public void ActorForwardsToItsTransform()
    {
        var parent = Go("parent");
        parent.transform.position = new Vector3(1, 0, 0);
        var actor = Go("actor").AddComponent<Actor>();
        Assert.Equal("", actor.parentName);
        // Before a parent is set, parentName is ""; a local offset of (0,2,0) under a parent at
        // (1,0,0) gives world (1,2,0).
        actor.parent = parent.transform;
        actor.localPosition = new Vector3(0, 2, 0);
        actor.layer = 4;
        Assert.Equal(("parent", parent.transform, new Vector3(1, 2, 0), 4), (actor.parentName, actor.root, actor.transform.position, actor.gameObject.layer));
    }

    [Fact]
    public void RenewalHPFillsTheFirstCount()
    {
        var hp = Go("hp").AddComponent<HP>();
        hp.images = new[] { Go("0").AddComponent<Image>(), Go("1").AddComponent<Image>(), Go("2").AddComponent<Image>() };
        System.Func<float[]> Fill = () => System.Array.ConvertAll(hp.images, i => i.fillAmount);
        bool called = false;
        // The callback runs during the call, before any frame.
        hp.RenewalHP(1, () => { called = true; return new ArrayList().GetEnumerator(); });
        Assert.True(called);
        Engine.Frame(.2f);
        Assert.Equal(new[] { 1f, 0f, 0f }, Fill());
        // Counts clamp to the image range: 9 fills all three, -1 empties them.
        hp.RenewalHP(9);
        Engine.Frame(.2f);
        Assert.Equal(new[] { 1f, 1f, 1f }, Fill());
        hp.RenewalHP(-1);
        Engine.Frame(.2f);
        Assert.Equal(new[] { 0f, 0f, 0f }, Fill());
    }

    [Fact]
    public void AccessPrefsMapDatasAndJson()
    {
        Assert.Equal(("", ""), (Access.SERVER_PATH, Access.PLAYER_NAME));
        Access.SERVER_PATH = "http://s";
        Access.PLAYER_NAME = "me";
        Assert.Equal(("http://s", "me"), (Access.SERVER_PATH, Access.PLAYER_NAME));

        var access = Go("access").AddComponent<Access>();
        // In the fresh data folder the JSON file is absent, so the text is "", and an empty
        // manager leaves mapDatas null.
        Assert.Equal("", access.LoadResourceJsonContext("Json/GameData_Map"));
        access.mapDataManager = new GameData_MapManager();
        Assert.Null(access.mapDatas);
        // Points at the project's Assets folder so the real map JSON loads.
        Application.dataPath = Scene.Assets;
        access.mapDataManager = JsonHelper.Deserialize<GameData_MapManager>(access.LoadResourceJsonContext("Json/GameData_Map"));
        Assert.Equal(3, access.mapDatas["stage_0"].width);
        access.mapDataManager.Add(new GameData_Map { name = "late" });
        // A map added after mapDataManager was assigned does not appear in mapDatas.
        Assert.False(access.mapDatas.ContainsKey("late"));
    }
}
