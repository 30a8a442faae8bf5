// The other scenes: the trail picker, the baseball trajectory, NGUI's inventory example and the trails
// package's effect demos, wired as their scene files would hold them.
using System.Collections.Generic;
using MeltaRa.Effects.Trails;
using MeltaRa.Utillities;
using UnityEngine;
using Xft;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>Trail picker: a page of trail buttons, the weapon trail, a quad and a file reader.</summary>
        static void BuildTrails(Host host)
        {
            GameObject prefabs = Root("Prefabs");
            // The button prefab, with its Icon child's UITexture wired in; the page list clones
            // from it through PageItem.
            GameObject item = Make("TrailBtn", prefabs);
            item.AddComponent<TrailBtn>().Icon = Make("Icon", item).AddComponent<UITexture>();

            GameObject scene = Root("TrailsScene");
            // The page starts at the same spot as HidePos (y -600). ShowPos sits at y -200.
            GameObject page = Make("SelecterPage", scene, new Vector3(0, -600, 0));
            GameObject hidePos = Make("HidePos", scene, new Vector3(0, -600, 0));
            GameObject showPos = Make("ShowPos", scene, new Vector3(0, -200, 0));
            GameObject grid = Make("Grid", page);
            ScrollListSingleItemPage list = page.AddComponent<ScrollListSingleItemPage>();
            list.PageItem = item.transform;
            // UIGrid and UICenterOnChild both sit on the Grid object, which the page's items go
            // under.
            list.GridObj = grid.AddComponent<UIGrid>();
            list.UICenter = grid.AddComponent<UICenterOnChild>();

            XWeaponTrail trail = Make("Weapon", scene).AddComponent<XWeaponTrail>();
            // The trail's material is a named instance of its own, apart from the TrailQuad's.
            trail.MyMaterial = new Material { name = "TrailMaterial" };
            Make("TrailQuad", scene).AddComponent<Renderer>().material = new Material { name = "QuadMaterial" };
            Make("Reader", scene).AddComponent<TestReadFile>();

            TrailSelecter selecter = Make("TrailSelecter", scene).AddComponent<TrailSelecter>();
            selecter.SelecterPage = page;
            selecter.ScrollList = list;
            // The order is [hide, show]: index 0 is HidePos and index 1 is ShowPos.
            selecter.ScrollListShowHidePos = new[] { hidePos, showPos };
            selecter.TrailObj = trail;
            // The root is switched on only after every field is wired, so nothing under it is
            // active while references are still unset.
            scene.SetActive(true);
        }

        /// <summary>Baseball: inputs, buttons and the 3D view; DrawBaseball is the panel's third child.</summary>
        static void BuildBaseball(Host host)
        {
            // The trajectory prefab: a line from EndPoint (the ball) to StartPoint, turned by the angle.
            GameObject prefabs = Root("Prefabs");
            // The prefab object that DrawBaseball receives as pai.
            GameObject pai = Make("Parent", prefabs);
            BaseParent parent = pai.AddComponent<BaseParent>();
            parent.endPoint = Make("EndPoint", pai).transform;
            // StartPoint sits one unit above EndPoint, at the prefab's origin.
            parent.startPoint = Make("StartPoint", pai, new Vector3(0, 1, 0)).transform;
            parent.line01 = Make("Line01", pai).AddComponent<LineRenderer>();
            parent.line02 = Make("Line02", pai).AddComponent<LineRenderer>();
            parent.speed = Make("SpeedText", pai).AddComponent<TextMesh>();
            parent.angle = Make("AngleText", pai).AddComponent<TextMesh>();
            // The dashes below are made as children of lineParent.
            parent.lineParent = Make("LineParent", pai);
            // One dash per 4 degrees: 22 cover every angle below 90.
            for (int i = 0; i < 22; i++)
            {
                Make("Dash" + i, parent.lineParent).AddComponent<LineRenderer>();
            }

            GameObject scene = Root("BaseballScene");
            GameObject panel = Make("Panel", scene);
            UIInput angleInput = Make("InputAngle", panel).AddComponent<UIInput>();
            UIInput speedInput = Make("InputSpeed", panel).AddComponent<UIInput>();
            DrawBaseball draw = Make("DrawBaseball", panel).AddComponent<DrawBaseball>();
            draw.pai = pai;
            // The UIPanel is added to the panel object itself, the parent of the inputs and
            // buttons.
            draw.panel = panel.AddComponent<UIPanel>();
            draw.input_angle = angleInput;
            draw.input_speed = speedInput;
            // The array holds DrawBtn at index 0 and SubmitBtn at index 1. ReturnBtn is made but
            // is not in the array.
            draw.button = new[] { Make("DrawBtn", panel), Make("SubmitBtn", panel) };
            Make("ReturnBtn", panel);
            draw.caodi = Make("Caodi", scene);
            // Caodi starts inactive, while Mesh, Old3DObject and ScrollBar start with the scene.
            draw.caodi.SetActive(false);
            draw.mesh = Make("Mesh", scene);
            draw.old3DObject = Make("Old3DObject", scene);
            draw.scrollBar = Make("ScrollBar", scene);
            scene.SetActive(true);
        }

        /// <summary>NGUI's inventory example: a database, a character with attachment points, slots and storage.</summary>
        static void BuildInventory(Host host)
        {
            GameObject prefabs = Root("Prefabs");
            GameObject scene = Root("InventoryScene");
            InvDatabase db = Make("Database", scene).AddComponent<InvDatabase>();
            // The sword's attachment model sits at (0, 0, 1) with scale 2, unlike the other two
            // models, which keep the defaults.
            GameObject swordModel = Make("SwordModel", prefabs, new Vector3(0, 0, 1));
            swordModel.transform.localScale = new Vector3(2, 2, 2);
            // Ids 0 to 2 match list positions. Level ranges: Sword 5–10, Shield 1–3, and Armor
            // fixed at 20 (min equals max).
            db.items = new List<InvBaseItem>
            {
                new InvBaseItem { id16 = 0, name = "Sword", slot = InvBaseItem.Slot.Weapon, minItemLevel = 5, maxItemLevel = 10, attachment = swordModel },
                new InvBaseItem { id16 = 1, name = "Shield", slot = InvBaseItem.Slot.Shield, minItemLevel = 1, maxItemLevel = 3, attachment = Make("ShieldModel", prefabs) },
                new InvBaseItem { id16 = 2, name = "Armor", slot = InvBaseItem.Slot.Body, minItemLevel = 20, maxItemLevel = 20, attachment = Make("ArmorModel", prefabs) },
            };

            GameObject character = Make("Character", scene, new Vector3(0, 0, 5));
            InvEquipment equipment = character.AddComponent<InvEquipment>();
            // 99 is an id no item in the database has, next to the sword (0) and shield (1).
            character.AddComponent<EquipItems>().itemIDs = new[] { 0, 1, 99 };
            // One attachment point per slot, each at its own offset from the character.
            Make("WeaponPoint", character, new Vector3(1, 1, 0)).AddComponent<InvAttachmentPoint>().slot = InvBaseItem.Slot.Weapon;
            Make("ShieldPoint", character, new Vector3(-1, 1, 0)).AddComponent<InvAttachmentPoint>().slot = InvBaseItem.Slot.Shield;
            Make("BodyPoint", character, new Vector3(0, 1, 0)).AddComponent<InvAttachmentPoint>().slot = InvBaseItem.Slot.Body;

            GameObject ui = Make("UI", scene);
            Make("EquipRandom", ui).AddComponent<EquipRandomItem>().equipment = equipment;
            foreach (InvBaseItem.Slot slot in new[] { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Body })
            {
                // Named from the enum value, giving WeaponSlot, ShieldSlot and BodySlot. Each
                // slot's UILabel sits on the same object.
                GameObject obj = Make(slot + "Slot", ui);
                UIEquipmentSlot equipSlot = obj.AddComponent<UIEquipmentSlot>();
                equipSlot.equipment = equipment;
                equipSlot.slot = slot;
                equipSlot.label = obj.AddComponent<UILabel>();
            }
            UIItemStorage storage = Make("Storage", ui).AddComponent<UIItemStorage>();
            // The item count matches the two storage slots below, indexes 0 and 1, made as
            // children of Storage.
            storage.maxItemCount = 2;
            for (int i = 0; i < 2; i++)
            {
                GameObject obj = Make("StorageSlot" + i, storage.gameObject);
                UIStorageSlot storageSlot = obj.AddComponent<UIStorageSlot>();
                storageSlot.storage = storage;
                storageSlot.slot = i;
                storageSlot.label = obj.AddComponent<UILabel>();
            }
            scene.SetActive(true);
        }

        /// <summary>The trails package's demos: arrow, tank, FPS player, cursor, smoke, engine sound, billboards.</summary>
        static void BuildEffects(Host host)
        {
            GameObject prefabs = Root("Prefabs");
            GameObject projectile = Make("Projectile", prefabs);
            // The projectile prefab that the turret's weapon controller receives: speed 10 and
            // lifetime 1.
            TankProjectile shot = projectile.AddComponent<TankProjectile>();
            shot.Speed = 10;
            shot.Lifetime = 1;

            GameObject scene = Root("EffectsScene");
            // The camera sits 10 units back on z, facing the scene root's origin.
            Make("Main Camera", scene, new Vector3(0, 0, -10)).AddComponent<Camera>();

            AlwaysForward arrow = Make("Arrow", scene).AddComponent<AlwaysForward>();
            arrow.Speed = 0.5f;
            arrow.yRotation = 90;
            // The spark's component lifetime is 0.5.
            Make("Spark", scene).AddComponent<DestroyAfterTime>().lifetime = 0.5f;

            // The tank rolls forward with its tread texture scrolling, steps sideways on A/D and fires on Space.
            GameObject tank = Make("Tank", scene, new Vector3(0, 0, 20));
            // One Material instance is shared: the Tread renderer shows it, and TankAlwaysForward
            // receives it as TrailMaterial.
            Material tread = new Material { name = "TreadMaterial" };
            Make("Tread", tank).AddComponent<Renderer>().material = tread;
            TankAlwaysForward forward = tank.AddComponent<TankAlwaysForward>();
            forward.TrailMaterial = tread;
            forward.Speed = 0.1f;
            forward.TrailSpeed = 0.05f;
            TankTranslator translator = tank.AddComponent<TankTranslator>();
            // Sideways steps are 2 units, and TrailTranslationEnabled is on.
            translator.TranslateDistance = 2;
            translator.TrailTranslationEnabled = true;
            // Two trails, one unit to each side of the tank's centre.
            Make("TrailLeft", tank, new Vector3(-1, 0, 0)).AddComponent<TrailRenderer_Base>();
            Make("TrailRight", tank, new Vector3(1, 0, 0)).AddComponent<TrailRenderer_Base>();
            GameObject turret = Make("Turret", tank, new Vector3(0, 1, 0));
            // The turret's Animation has a clip length of 0.5, next to the weapon controller on
            // the same object.
            turret.AddComponent<Animation>().clipLength = 0.5f;
            TankWeaponController weapon = turret.AddComponent<TankWeaponController>();
            weapon.ProjectilePrefab = shot;
            // The nozzle sits 2 units forward of the turret.
            weapon.Nozzle = Make("Nozzle", turret, new Vector3(0, 0, 2)).transform;

            GameObject player = Make("FPSPlayer", scene, new Vector3(0, 0, -20));
            FPSController fps = player.AddComponent<FPSController>();
            fps.moveSpeed = 5;
            // Two Animators on separate children: the camera and the gun.
            fps.CamAnimator = Make("FPSCamera", player).AddComponent<Animator>();
            fps.WeaponAnimator = Make("Gun", player).AddComponent<Animator>();

            GameObject cursor = Make("Cursor", scene);
            // The follower gets a one-item trail list, the trail on its own child.
            cursor.AddComponent<MouseFollower>().Trails = new List<TrailRenderer_Base> { Make("CursorTrail", cursor).AddComponent<TrailRenderer_Base>() };

            // Smoke rises: the stack faces up, so its force pushes the plumes along +y.
            GameObject stack = Make("SmokeStack", scene, new Vector3(-5, 0, 0));
            stack.transform.localEulerAngles = new Vector3(-90, 0, 0);
            // The force component and both plumes share the tilted stack object.
            stack.AddComponent<ConstForce>().speed = 2;
            stack.AddComponent<SmokePlume>();
            stack.AddComponent<SmokePlume>();

            GameObject engine = Make("Engine", scene);
            PitchShifter pitch = engine.AddComponent<PitchShifter>();
            // The AudioSource is on the same Engine object as the shifter.
            pitch.src = engine.AddComponent<AudioSource>();
            // The pitch range runs from 0.8 to 1.2.
            pitch.pitchRange = new Range { Min = 0.8f, Max = 1.2f };

            // The billboard sits at (10, 0, -10) with NeedUpdate set.
            Make("Billboard", scene, new Vector3(10, 0, -10)).AddComponent<LookAt>().NeedUpdate = true;
            GameObject aim = Make("Aim", scene);
            // Aim is turned 90 degrees about y, and Follower 30 degrees about z. Follower's Test
            // receives Aim's transform as LookAim.
            aim.transform.localEulerAngles = new Vector3(0, 90, 0);
            GameObject follower = Make("Follower", scene);
            follower.transform.localEulerAngles = new Vector3(0, 0, 30);
            follower.AddComponent<Test>().LookAim = aim.transform;
            scene.SetActive(true);
        }
    }
}
