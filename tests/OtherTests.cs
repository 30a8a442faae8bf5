/*
 * Drives the trails, baseball, inventory and effects scenes through Host.Run scripts of frames,
 * messages, field sets, key and mouse input, then reads object state back through Host.Find,
 * component lookups and static collections such as Debug.Errors, Debug.Warnings, Gizmos.Lines and
 * UIItemSlot.draggedItem. Every test except the gizmo one loads its scene fresh, and vectors are
 * compared with Near, which accepts a distance under 1e-3. The frame counts in the scripts carry
 * the timing: the numbers traced below use 0.02 s per frame, as the tween and projectile figures
 * imply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using MeltaRa.Effects.Trails;
using MeltaRa.Utillities;
using UnityEngine;
using Xft;
using Xunit;

public class OtherTests
{
    /// <summary>
    /// Passes when the two points lie within 1e-3 of each other; the failure text goes through
    /// Vector3's "F1" formatting, so vectors that differ by less than 0.05 can print the same.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " but was " + actual);
    }

    /// <summary>
    /// Finds the object by name through Host and returns its component of type T; Job28 relies on
    /// this being null once a component has been removed.
    /// </summary>
    static T Get<T>(string name) where T : Component
    {
        return Host.Find(name).GetComponent<T>();
    }

    /// <summary>
    /// Counts every object from EngineLoop.AllObjects whose name matches exactly, which is how
    /// clones are checked for being replaced or destroyed.
    /// </summary>
    static int Count(string name)
    {
        return EngineLoop.AllObjects().Count(o => o.name == name);
    }

    // Point i of the 0.2 arc that BaseParent draws from the horizontal: clockwise for positive angles.
    static Vector3 Arc(float degrees)
    {
        float r = degrees * Mathf.Deg2Rad;
        // The y term is negated, so Arc(30) is about (0.173, -0.1, 0), below the x axis, while
        // Arc(-4) lies just above it.
        return new Vector3(0.2f * Mathf.Cos(r), -0.2f * Mathf.Sin(r), 0);
    }

    [Fact]
    public void Job25_PickerListsTrailTexturesAndSetsTheTrail()
    {
        Host host = Host.Load("trails");
        // Two frames fill the grid with its two items; the second sits 200 to the right in grid
        // space.
        host.Run("frames 2");
        Transform grid = Host.Find("Grid").transform;
        Assert.Equal(2, grid.childCount);
        Assert.Equal("trail_b", grid.GetChild(1).GetComponent<TrailBtn>().Icon.mainTexture.name);
        Near(new Vector3(200, 0, 0), grid.GetChild(1).localPosition);
        // A second fill lays the new items out in the same slots.
        host.Run("send TrailSelecter Init frames 1");
        Assert.Equal(2, grid.childCount);
        Near(new Vector3(200, 0, 0), grid.GetChild(1).localPosition);
        grid.GetChild(1).gameObject.SendMessage("OnClick");
        Assert.Equal("trail_b", Get<XWeaponTrail>("Weapon").MyMaterial.mainTexture.name);
        // The message reaches the item whose texture is trail_a, so the weapon's material switches
        // back.
        host.Run("send TrailBtn(Clone) OnClick");
        Assert.Equal("trail_a", Get<XWeaponTrail>("Weapon").MyMaterial.mainTexture.name);
        // The page tweens from hidden (-600) to shown (-200) over 0.3 s: 8 frames are 0.16/0.3 of the way.
        host.Run("broadcast TrailSelecterPageShow true frames 8");
        // -600 + 400 × 0.533 gives about -386.7, a linear step at 0.02 s per frame.
        Near(new Vector3(0, -600 + 400 * 0.16f / 0.3f, 0), Host.Find("SelecterPage").transform.localPosition);
        // Ten more frames make 0.36 s in all, past the 0.3 s tween, so the page rests at -200.
        host.Run("frames 10");
        Near(new Vector3(0, -200, 0), Host.Find("SelecterPage").transform.localPosition);
        // Twenty frames (0.4 s) are enough for the hiding tween to land back at -600.
        host.Run("broadcast TrailSelecterPageShow false frames 20");
        Near(new Vector3(0, -600, 0), Host.Find("SelecterPage").transform.localPosition);
    }

    [Fact]
    public void Job26_ReadTrailLoadsStreamingAssetIntoMaterial()
    {
        Host host = Host.Load("trails");
        string error = null;
        // The listener captures any error message sent while reading; it stays null while reads
        // succeed.
        Messenger.AddListener<string>("ReadTrailError", e => error = e);
        Material material = Get<Renderer>("TrailQuad").material;
        host.Run("send Reader ReadTrail trail_c.png TrailQuad frames 1");
        Assert.Equal("trail_c", material.mainTexture.name);
        // The texture holds the exact bytes of the file in StreamingAssets/Trails under
        // Application.dataPath.
        Assert.Equal(File.ReadAllBytes(Path.Combine(Application.dataPath, "StreamingAssets/Trails/trail_c.png")), material.mainTexture.bytes);
        Assert.Null(error);
        host.Run("send Reader ReadTrail missing.png TrailQuad frames 1");
        // A failed read leaves the earlier texture on the material, sends an error naming the
        // file, and logs that same text as the only Debug error.
        Assert.Equal("trail_c", material.mainTexture.name);
        Assert.Contains("missing.png", error);
        Assert.Equal(new[] { error }, Debug.Errors);
    }

    [Fact]
    public void Job27_BaseballDrawsTrajectoryAndReturns()
    {
        Host host = Host.Load("baseball");
        // Angle and speed are typed into the inputs and read by OnSubmit before the separate draw
        // message.
        host.Run("set InputAngle value 30 set InputSpeed value 120 send DrawBaseball OnSubmit");
        host.Run("send DrawBaseball DrawOnClick frames 1");
        Assert.True(DrawBaseball.huaxian);
        // The clone's z rotation is 270 minus the angle: 240 for 30 here and 225 for 45 in the
        // next test.
        Assert.Equal(240, Host.Find("Parent(Clone)").transform.eulerAngles.z, 3);
        Assert.Equal("120km/h", Get<TextMesh>("SpeedText").text);
        Assert.Equal("30°", Get<TextMesh>("AngleText").text);
        // Turned by -120°, StartPoint (0,1,0) lies at (cos30, -sin30); line01 runs 1.5 times that far.
        Near(new Vector3(1.299f, -0.75f, 0), Get<LineRenderer>("Line01").GetPosition(1));
        Near(new Vector3(0.4f, 0, 0), Get<LineRenderer>("Line02").GetPosition(1));
        // 30 arc points give 7 dashes (0-2, ..., 24-26); the label sits at point 4, 0.15 to the right.
        Near(Arc(0), Get<LineRenderer>("Dash0").GetPosition(0));
        Near(Arc(26), Get<LineRenderer>("Dash6").GetPosition(1));
        // Only seven dashes are laid on the arc, so Dash7's second position stays at the origin.
        Near(Vector3.zero, Get<LineRenderer>("Dash7").GetPosition(1));
        // Arc(4) is about (0.1995, -0.0140, 0), so the label is expected near (0.3495, -0.0140,
        // 0).
        Near(Arc(4) + new Vector3(0.15f, 0, 0), Host.Find("AngleText").transform.position);
        // For a positive angle the speed label sits 0.1 above the origin; the next test checks the
        // negative and zero cases.
        Near(new Vector3(0, 0.1f, 0), Host.Find("SpeedText").transform.position);
        Assert.True(Host.Find("Caodi").activeSelf);
        // Drawing mode shows the Caodi object and hides these five; returning reverses both.
        Assert.All(new[] { "DrawBtn", "SubmitBtn", "Mesh", "Old3DObject", "ScrollBar" }, n => Assert.False(Host.Find(n).activeSelf));
        host.Run("send DrawBaseball ReturnOnClick frames 1");
        Assert.False(DrawBaseball.huaxian);
        // Returning also destroys the drawn Parent(Clone) and clears the static huaxian flag.
        Assert.Equal(0, Count("Parent(Clone)"));
        Assert.False(Host.Find("Caodi").activeSelf);
        Assert.All(new[] { "DrawBtn", "SubmitBtn", "Mesh", "Old3DObject", "ScrollBar" }, n => Assert.True(Host.Find(n).activeSelf));
    }

    [Fact]
    public void BaseballSubmitKeepsOldValuesAndRedrawReplaces()
    {
        Host host = Host.Load("baseball");
        DrawBaseball draw = Get<DrawBaseball>("DrawBaseball");
        host.Run("set InputAngle value 45 set InputSpeed value 80 send DrawBaseball OnSubmit");
        // An empty angle and a lone minus sign are skipped without an error, so 45 and 80 stay.
        host.Run("set InputAngle value \"\" set InputSpeed value - send DrawBaseball OnSubmit");
        Assert.Equal(45, draw.angle);
        Assert.Equal(80, draw.speed);
        host.Run("set InputAngle value abc");
        host.Run("send DrawBaseball OnSubmit");
        // Text that is not a number does log an error, a FormatException, and it is the only entry
        // in Debug.Errors.
        Assert.StartsWith("System.FormatException", Assert.Single(Debug.Errors));
        host.Run("send DrawBaseball DrawOnClick frames 1 send DrawBaseball DrawOnClick frames 1");
        // A second draw replaces the first clone instead of adding one; 225 is 270 minus 45.
        Assert.Equal(1, Count("Parent(Clone)"));
        Assert.Equal(225, Host.Find("Parent(Clone)").transform.eulerAngles.z, 3);
    }

    /// <summary>
    /// Loads a fresh baseball scene, types only the angle so the speed keeps the scene's value,
    /// submits and draws for one frame.
    /// </summary>
    static Host DrawAt(int angle)
    {
        Host host = Host.Load("baseball");
        host.Run("set InputAngle value " + angle + " send DrawBaseball OnSubmit send DrawBaseball DrawOnClick frames 1");
        return host;
    }

    [Fact]
    public void BaseballLabelPlacesPerAngleBranch()
    {
        // Negative: the arc turns up and the label goes 0.1 higher.
        DrawAt(-30);
        // Arc(-4) is about (0.1995, 0.0140, 0), so with 0.15 to the right and 0.1 up the label
        // lands near (0.3495, 0.1140, 0).
        Vector3 up = Arc(-4) + new Vector3(0.15f, 0.1f, 0);
        Near(up, Host.Find("AngleText").transform.position);
        // The arc still starts at 0.2 on the x axis, and for a negative angle the speed label sits
        // at the origin.
        Near(new Vector3(0.2f, 0, 0), Get<LineRenderer>("Dash0").GetPosition(0));
        Near(Vector3.zero, Host.Find("SpeedText").transform.position);
        DrawAt(0);
        // At zero the speed label moves 0.1 to the left instead.
        Near(new Vector3(-0.1f, 0, 0), Host.Find("SpeedText").transform.position);
        DrawAt(90);
        // At 90 the label is expected 0.15 right of the origin rather than at Arc(4) plus the
        // offset.
        Near(new Vector3(0.15f, 0, 0), Host.Find("AngleText").transform.position);
        // Below 2 degrees the arc keeps two points and the label sits at the second.
        DrawAt(1);
        Near(Arc(1) + new Vector3(0.15f, 0, 0), Host.Find("AngleText").transform.position);
        DrawAt(-1);
        Near(Arc(-1) + new Vector3(0.15f, 0.1f, 0), Host.Find("AngleText").transform.position);
        // None of the five draws, including the two-point arcs, may log an error.
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void Job28_EquipItemsEquipsIdsAtStartThenLeaves()
    {
        Host host = Host.Load("inventory");
        // One frame runs the startup that equips the listed item IDs.
        host.Run("frames 1");
        InvEquipment eq = Get<InvEquipment>("Character");
        InvGameItem sword = eq.GetItem(InvBaseItem.Slot.Weapon);
        Assert.Equal("Sword", sword.baseItem.name);
        // Levels and quality are checked only as ranges: sword level 5 to 10, quality 0 to 11 as
        // an integer, shield level 1 to 3.
        Assert.InRange(sword.itemLevel, 5, 10);
        Assert.InRange((int)sword.quality, 0, 11);
        Assert.InRange(eq.GetItem(InvBaseItem.Slot.Shield).itemLevel, 1, 3);
        Assert.Null(eq.GetItem(InvBaseItem.Slot.Body));
        // ID 99 resolves to no item, so the body slot stays empty and exactly one warning names
        // it.
        Assert.Equal(new[] { "Can't resolve the item ID of 99" }, Debug.Warnings);
        // After equipping, Character no longer has its EquipItems component.
        Assert.Null(Get<EquipItems>("Character"));
        host.Run("frames 1");
        // A later frame refreshes the slot label, which ends with the item's name after some
        // prefix.
        Assert.EndsWith(" Sword", Get<UILabel>("WeaponSlot").text);
    }

    [Fact]
    public void Job29_EquipRandomItemEquipsFromFirstDatabase()
    {
        Host host = Host.Load("inventory");
        host.Run("frames 1");
        InvEquipment eq = Get<InvEquipment>("Character");
        List<InvBaseItem> items = Get<InvDatabase>("Database").items;
        // Five rounds: each click must change exactly one slot of the equipped array, compared
        // against a copy taken before the click.
        for (int n = 0; n < 5; n++)
        {
            InvGameItem[] before = (InvGameItem[])eq.equippedItems.Clone();
            host.Run("send EquipRandom OnClick");
            InvGameItem[] changed = eq.equippedItems.Where((item, i) => item != before[i]).ToArray();
            Assert.Single(changed);
            InvGameItem picked = changed[0];
            // baseItemID indexes the first database's list, the item lands in its base item's
            // slot, and its level lies in that base item's range.
            Assert.Same(items[picked.baseItemID], picked.baseItem);
            Assert.Same(picked, eq.GetItem(picked.baseItem.slot));
            Assert.InRange(picked.itemLevel, picked.baseItem.minItemLevel, picked.baseItem.maxItemLevel);
        }
    }

    [Fact]
    public void Job30_AttachmentPointShowsEquippedPrefab()
    {
        Host host = Host.Load("inventory");
        host.Run("frames 1");
        Transform point = Host.Find("WeaponPoint").transform;
        GameObject model = point.GetChild(0).gameObject;
        Assert.Equal("SwordModel(Clone)", model.name);
        // The sword model is a child of WeaponPoint at world (1, 1, 5) with unit scale; the empty
        // body slot leaves BodyPoint without children.
        Near(new Vector3(1, 1, 5), model.transform.position);
        Near(Vector3.one, model.transform.localScale);
        Assert.Equal("ShieldModel(Clone)", Host.Find("ShieldPoint").transform.GetChild(0).name);
        Assert.Equal(0, Host.Find("BodyPoint").transform.childCount);
        // Another sword has the same prefab: the shown model stays.
        InvEquipment eq = Get<InvEquipment>("Character");
        // A new item built from database item 0 shares the sword's prefab, so the existing model
        // object must stay.
        eq.Equip(new InvGameItem(0, Get<InvDatabase>("Database").items[0]));
        host.Run("frames 1");
        Assert.Same(model, point.GetChild(0).gameObject);
        // Clicking the slot picks the weapon up and removes its model; the second click puts it
        // back and a new clone appears.
        host.Run("send WeaponSlot OnClick frames 1");
        Assert.Equal(0, point.childCount);
        host.Run("send WeaponSlot OnClick frames 1");
        Assert.Equal("SwordModel(Clone)", point.GetChild(0).name);
    }

    [Fact]
    public void Job31_SlotClicksSwapHeldItem()
    {
        Host host = Host.Load("inventory");
        host.Run("frames 1");
        InvEquipment eq = Get<InvEquipment>("Character");
        UIItemStorage storage = Get<UIItemStorage>("Storage");
        InvGameItem sword = eq.GetItem(InvBaseItem.Slot.Weapon);
        InvGameItem shield = eq.GetItem(InvBaseItem.Slot.Shield);
        // Clicking the weapon slot picks the sword up and clicking empty storage slot 0 drops it
        // there, leaving nothing held.
        host.Run("send WeaponSlot OnClick send StorageSlot0 OnClick");
        Assert.Null(eq.GetItem(InvBaseItem.Slot.Weapon));
        Assert.Same(sword, storage.GetItem(0));
        Assert.Null(UIItemSlot.draggedItem);
        // Picking up the shield and clicking the occupied storage slot swaps: the slot takes the
        // shield and the sword becomes held.
        host.Run("send ShieldSlot OnClick send StorageSlot0 OnClick");
        Assert.Same(shield, storage.GetItem(0));
        Assert.Same(sword, UIItemSlot.draggedItem);
        // The held sword goes back into the weapon slot; after a frame the storage label shows the
        // shield's name and the emptied shield slot shows an empty string.
        host.Run("send WeaponSlot OnClick frames 1");
        Assert.Same(sword, eq.GetItem(InvBaseItem.Slot.Weapon));
        Assert.Null(UIItemSlot.draggedItem);
        Assert.Equal(shield.name, Get<UILabel>("StorageSlot0").text);
        Assert.Equal("", Get<UILabel>("ShieldSlot").text);
    }

    [Fact]
    public void Job32_ForwardMoversAndTimedDestruction()
    {
        Host host = Host.Load("effects");
        host.Run("frames 3");
        // 0.5 per frame along forward, turning 90° after each step: +z, then +x, then -z.
        Near(new Vector3(0.5f, 0, 0), Host.Find("Arrow").transform.position);
        Assert.Equal(270, Host.Find("Arrow").transform.eulerAngles.y, 3);
        // The tank rolls 0.1 along z per frame from 20, giving 20.3, and the tread texture offset
        // gains 0.05 per frame to 0.15.
        Near(new Vector3(0, 0, 20.3f), Host.Find("Tank").transform.position);
        Assert.Equal(0.15f, Get<Renderer>("Tread").material.mainTextureOffset.x, 4);
        // A shot at frame 4 leaves the nozzle at z 20.4 + 2, then flies 10/s (0.2 a frame) for 1 s.
        host.Run("key Space down frames 1");
        Near(new Vector3(0, 1, 22.4f), Host.Find("Projectile(Clone)").transform.position);
        host.Run("frames 10");
        // Ten frames at 0.2 add 2, giving 24.4, and the Spark object is active by then.
        Near(new Vector3(0, 1, 24.4f), Host.Find("Projectile(Clone)").transform.position);
        Assert.True(Host.Find("Spark").activeSelf);
        host.Run("frames 30");
        // 41 frames (0.82 s) after the shot the Spark is gone but the projectile, still under its
        // 1 s, remains; 20 frames later, at 1.22 s, it has been destroyed.
        Assert.Equal(0, Count("Spark"));
        Assert.Equal(1, Count("Projectile(Clone)"));
        host.Run("frames 20");
        Assert.Equal(0, Count("Projectile(Clone)"));
    }

    [Fact]
    public void Job33_TankTranslatorMovesTankAndTrails()
    {
        Host host = Host.Load("effects");
        host.Run("frames 2 key A down frames 1 key A up");
        // Three frames roll z to 20.3, and the A press steps the tank 2 along its right, which is
        // +x at yaw 0.
        Near(new Vector3(2, 0, 20.3f), Host.Find("Tank").transform.position);
        List<Vector3> trail = Get<TrailRenderer_Base>("TrailLeft").Positions;
        // TrailLeft records one point per frame, 1 to the tank's left; with translation on, the
        // sideways step carried the earlier points along, so they sit at x 1 although they were
        // recorded with the tank at x 0.
        Assert.Equal(3, trail.Count);
        Near(new Vector3(1, 0, 20.1f), trail[0]);
        Near(new Vector3(1, 0, 20.3f), trail[2]);
        // With translation off, D steps back 2 to x 0 while the old points stay put and the new
        // fourth point sits at x -1.
        host.Run("set Tank TrailTranslationEnabled false key D down frames 1 key D up");
        Near(new Vector3(0, 0, 20.4f), Host.Find("Tank").transform.position);
        Near(new Vector3(1, 0, 20.1f), trail[0]);
        Near(new Vector3(-1, 0, 20.4f), trail[3]);
        // A wins over D on the same frame; a held key moves once.
        host.Run("key A down key D down frames 3");
        // Three frames add 0.3 to z but only one step of +2 in x.
        Near(new Vector3(2, 0, 20.7f), Host.Find("Tank").transform.position);
        // Turned a quarter about y, the tank's right is world -z: A steps that way as it rolls along +x.
        host.Run("key A up key D up set Tank localEulerAngles 0,90,0 key A down frames 1");
        // At yaw 90 forward is +x, so the frame adds 0.1 to x, and A's step of 2 along -z takes z
        // from 20.7 to 18.7.
        Near(new Vector3(2.1f, 0, 18.7f), Host.Find("Tank").transform.position);
    }

    [Fact]
    public void Job34_WeaponFiresOncePerAnimation()
    {
        Host host = Host.Load("effects");
        host.Run("key Space down frames 1 key Space up key Space down frames 1");
        // The second press lands while the firing animation still plays, so only one projectile
        // exists.
        Assert.Equal(1, Count("Projectile(Clone)"));
        // The 0.5 s clip is over after 25 frames.
        host.Run("frames 30 key Space up key Space down frames 1");
        // After the clip ends the next press fires again, and the first shot, under 1 s old, still
        // exists.
        Assert.Equal(2, Count("Projectile(Clone)"));
    }

    [Fact]
    public void Job35_FPSControllerRunsAndFires()
    {
        Host host = Host.Load("effects");
        host.Run("key W down frames 10");
        // Holding W moves the player to z -19 and sets Running on the camera's Animator but not
        // Fire on the gun's.
        Near(new Vector3(0, 0, -19), Host.Find("FPSPlayer").transform.position);
        Assert.True(Get<Animator>("FPSCamera").GetBool("Running"));
        Assert.False(Get<Animator>("Gun").GetBool("Fire"));
        host.Run("key W up key Space down frames 1");
        // Releasing W stops movement that frame and clears Running, while Space sets Fire.
        Near(new Vector3(0, 0, -19), Host.Find("FPSPlayer").transform.position);
        Assert.False(Get<Animator>("FPSCamera").GetBool("Running"));
        Assert.True(Get<Animator>("Gun").GetBool("Fire"));
    }

    [Fact]
    public void Job36_MouseFollowerTracksHeldMouse()
    {
        Host host = Host.Load("effects");
        List<Vector3> trail = Get<TrailRenderer_Base>("CursorTrail").Positions;
        host.Run("mouse 960 540 up frames 2");
        // With the button up the cursor stays at the origin and its trail records nothing.
        Assert.Empty(trail);
        Near(Vector3.zero, Host.Find("Cursor").transform.position);
        // 0.31 in front of the camera at z -10; a quarter screen right and up of centre at 60° fov, 16:9.
        float halfHeight = (float)Math.Tan(Math.PI / 6) * 0.31f;
        Vector3 expected = new Vector3(halfHeight * 16 / 9 / 2, halfHeight / 2, -9.69f);
        host.Run("mouse 960 540 down frames 2");
        Near(expected, Host.Find("Cursor").transform.position);
        // Two held frames add two trail points, the second at the cursor.
        Assert.Equal(2, trail.Count);
        Near(expected, trail[1]);
        host.Run("mouse 0 0 up frames 2");
        Near(expected, Host.Find("Cursor").transform.position);
        // Releasing the button freezes the cursor where it was and adds no points, although the
        // mouse moved to 0,0.
        Assert.Equal(2, trail.Count);
    }

    [Fact]
    public void Job37_ConstForcePushesPlumesAndPitchInRange()
    {
        Host host = Host.Load("effects");
        host.Run("frames 3");
        // The stack faces up: 2 units/s push the older points 0.04 higher per frame.
        foreach (SmokePlume plume in Host.Find("SmokeStack").GetComponents<SmokePlume>())
        {
            Near(new Vector3(0, 2, 0), plume.ConstantForce);
            // 2 units/s over a 0.02 s frame is 0.04: the oldest of three points has been pushed
            // twice to 0.08 and the newest not at all.
            Near(new Vector3(-5, 0.08f, 0), plume.Positions[0]);
            Near(new Vector3(-5, 0, 0), plume.Positions[2]);
        }
        // The engine's pitch is only checked to fall between 0.8 and 1.2.
        Assert.InRange(Get<AudioSource>("Engine").pitch, 0.8f, 1.2f);
    }

    [Fact]
    public void Job38_LookAtFacesCameraAndTestFollowsAim()
    {
        Host host = Host.Load("effects");
        host.Run("frames 1");
        Near(new Vector3(-1, 0, 0), Host.Find("Billboard").transform.forward);
        Near(new Vector3(1, 0, 0), Host.Find("Follower").transform.forward);
        // The follower takes Aim's heading plus a 30° roll about its forward; the roll tilts up
        // but leaves forward alone, so forward matches Euler(0, 45, 0) once Aim turns to yaw 45.
        Near(Quaternion.Euler(0, 90, 30) * Vector3.up, Host.Find("Follower").transform.up);
        host.Run("set \"Main Camera\" position 10,0,0 set Aim eulerAngles 0,45,0 frames 1");
        Near(new Vector3(0, 0, 1), Host.Find("Billboard").transform.forward);
        Near(Quaternion.Euler(0, 45, 30) * Vector3.up, Host.Find("Follower").transform.up);
        Near(Quaternion.Euler(0, 45, 0) * Vector3.forward, Host.Find("Follower").transform.forward);
    }

    [Fact]
    public void Job39_GizmosCircleAndArrowLines()
    {
        // Gizmos.Lines is shared and keeps earlier lines, so it is cleared before each drawing.
        Gizmos.Lines.Clear();
        GizmosExtra.GizmosDrawCircle(new Vector3(1, 2, 3), Vector3.up, 2, 4);
        // Radius 2 around (1, 2, 3) in the plane normal to up, four segments: the points start at
        // +z and go to +x, -z and -x, and the last line closes back to the first.
        Vector3[] ring = { new Vector3(1, 2, 5), new Vector3(3, 2, 3), new Vector3(1, 2, 1), new Vector3(-1, 2, 3) };
        Assert.Equal(4, Gizmos.Lines.Count);
        for (int i = 0; i < 4; i++)
        {
            Near(ring[i], Gizmos.Lines[i].from);
            Near(ring[(i + 1) % 4], Gizmos.Lines[i].to);
        }
        Gizmos.Lines.Clear();
        GizmosExtra.GizmosDrawArrow(Vector3.zero, new Vector3(2, 0, 0), 1);
        // With head length 1 at 45°, each head line ends √0.5 ≈ 0.707 back from the tip (2, 0, 0)
        // and √0.5 to one side, so x is about 1.293; Lines[0] ends at the tip.
        float h = 2 - Mathf.Sqrt(0.5f);
        Near(new Vector3(2, 0, 0), Gizmos.Lines[0].to);
        Near(new Vector3(h, -Mathf.Sqrt(0.5f), 0), Gizmos.Lines[1].to);
        Near(new Vector3(h, Mathf.Sqrt(0.5f), 0), Gizmos.Lines[2].to);
    }
}
