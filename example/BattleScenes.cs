// Scenes 1-3: the battle lobby and the two arenas. Each has "Canvas" with BattleUIScript and the HUD, four
// SpawnPoints, a Ground tagged Ground, GrabbableObjects with a pistol, a shotgun and a bomb, a PoolManager and the
// main camera. The lobby adds BattleLobby and the playground; the arenas add BattleGameManager, SafeZone,
// DeathZone, two goals and a ball, and the dust storm (2) or the iceberg (3).
using Fusion;
using MoreMountains.Feedbacks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

static partial class Scenes
{
    static BattleUIScript Battle(bool lobby)
    {
        Obj("Main Camera", null, new Vector3(0, 6, -12), "MainCamera").Add<Camera>();
        var canvas = Obj("Canvas");
        canvas.Add<Canvas>();
        canvas.Add<NetworkObject>();
        var ui = canvas.Add<BattleUIScript>();
        if (lobby) ui.headCountText = Text("HeadCount_Text", canvas.transform);
        ui.countDownText = Text("CountDown_Text", canvas.transform);
        ui.winningText = Text("Winning_Text", canvas.transform, "", false);
        Obj("Health_Slider", canvas.transform).Add<Slider>(s => s.value = 1);
        Text("FaintCount_Text", canvas.transform, "3");
        Text("RightHandPistolAmmoText", canvas.transform);
        Text("LeftHandPistolAmmoText", canvas.transform);
        Text("ShotGunAmmoText", canvas.transform);
        Text("Damage_Text", canvas.transform);

        var spawns = Obj("SpawnPoints").transform;
        for (int i = 0; i < 4; i++) Obj("SpawnPoint" + i, spawns, new Vector3(i % 2 == 0 ? -3 : 3, 0, i < 2 ? -3 : 3));
        Box("Ground", null, new Vector3(0, -0.5f, 0), new Vector3(80, 1, 80), false, "Ground").layer = GroundLayer;

        var grabbable = Obj("GrabbableObjects").transform;
        Pistol(grabbable, "Pistol", new Vector3(6, 0.6f, 0));
        ShotGun(grabbable, new Vector3(8, 0.6f, 0));
        Bomb(grabbable, new Vector3(-6, 0.2f, 0));

        var pool = Obj("PoolManager");
        pool.Add<NetworkObject>();
        Set(pool.Add<PoolManager>(), "_bulletPrefab", Prefabs.Bullet);
        return ui;
    }

    static void BattleLobby()
    {
        var ui = Battle(true);
        var lobby = Obj("BattleLobby");
        lobby.Add<NetworkObject>();
        lobby.Add<BattleLobbyScript>(b => b.battleUIScript = ui);
        Playground();
    }

    static void Arena(GameObject safeZoneParent)
    {
        var ui = Battle(false);
        Obj("BattleGameManager").Add<NetworkObject>().gameObject.Add<BattleGameManager>(b => b.battleUIScript = ui);
        var safe = Box("SafeZone", safeZoneParent?.transform, new Vector3(0, 5, 0), safeZoneParent == null ? new Vector3(18, 20, 18) : new Vector3(2, 20, 2), true);
        if (safeZoneParent == null) safe.Add<NetworkObject>();
        safe.Add<SafeZoneScript>();
        Box("DeathZone", null, new Vector3(0, -20, 0), new Vector3(200, 2, 200), true).Add<DeathZoneScript>();
        ui.teamScoreText = Text("TeamScore_Text", ui.transform, "0 : 0");
        ui.team1Goal = Box("Team1Goal", null, new Vector3(-20, 1, 0), new Vector3(2, 2, 4), true).Add<GoalZoneScript>(g => { g.teamNumber = 1; g._battleUIScript = ui; });
        ui.team2Goal = Box("Team2Goal", null, new Vector3(20, 1, 0), new Vector3(2, 2, 4), true).Add<GoalZoneScript>(g => { g.teamNumber = 2; g._battleUIScript = ui; });
        var ball = Obj("Ball", null, new Vector3(0, 0.5f, 10));
        ball.layer = LayerMask.NameToLayer("Ball");
        Body(ball);
        ball.Add<SphereCollider>();
    }

    static void DesertArena()
    {
        var storm = Obj("DustStorm");
        storm.transform.localScale = new Vector3(9, 1, 9);
        storm.Add<NetworkObject>();
        var particles = Obj("DustParticles", storm.transform).Add<ParticleSystem>();
        storm.Add<DustStormScript>(d => d.dustStorm = particles);
        Arena(storm);
    }

    static void IceArena()
    {
        Arena(null);
        var iceberg = Obj("Iceberg", null, new Vector3(30, 0, 0));
        iceberg.Add<NetworkObject>();
        var script = iceberg.Add<IcebergScript>();
        string[] layers = { "firstice", "secondice", "thirdice" };
        for (int l = 0; l < 3; l++)
        {
            var layer = Obj(layers[l], iceberg.transform, new Vector3(0, 1 + 2 * l, 0));
            for (int b = 0; b < 4; b++)
                Body(Box("Ice" + (l + 1) + "_" + b, layer.transform, new Vector3(b * 2 - 3, 0, 0), new Vector3(2, 1, 2), false, "Ground"), true);
            Set(script, layers[l], layer);
        }
    }

    static GameObject Pistol(Transform parent, string name, Vector3 position, bool active = true)
    {
        var g = Box(name, parent, position, new Vector3(0.6f, 0.6f, 0.8f), true, "Weapon");
        g.SetActive(active);
        g.Add<NetworkObject>();
        Body(g, true);
        g.Add<Pistol>(p =>
        {
            p.spawnBulletPosition = Obj("Muzzle", g.transform, new Vector3(0, 0, 0.7f)).transform;
            p.bulletHeading = Obj("Heading", g.transform, new Vector3(0, 0, 1.7f)).transform;
        });
        return g;
    }

    static void ShotGun(Transform parent, Vector3 position)
    {
        var g = Box("ShotGun", parent, position, new Vector3(0.6f, 0.6f, 1f), true, "Weapon");
        g.Add<NetworkObject>();
        Body(g, true);
        var gun = g.Add<ShotGun>(s => { s.reloadTime = 2; s.maxAmmo = 6; s.currentAmmo = 6; s.currentMagazine = 2; s.maxMagazine = 2; });
        for (int i = 1; i <= 4; i++)
        {
            float x = (i - 2.5f) * 0.3f;
            Set(gun, "spawnBulletPosition" + i, Obj("Muzzle" + i, g.transform, new Vector3(x, 0, 0.8f)).transform);
            Set(gun, "bulletHeading" + i, Obj("Heading" + i, g.transform, new Vector3(x * 2, 0, 1.8f)).transform);
        }
    }

    static void Bomb(Transform parent, Vector3 position)
    {
        var g = Box("Bomb", parent, position, new Vector3(0.4f, 0.4f, 0.4f), false, "Pickable");
        g.Add<NetworkObject>();
        Body(g);
        Material(g, "BombIdle");
        g.Add<Bomb>(b => { b.emitMaterial = new Material("BombEmit"); b.explodeFeedback = Obj("ExplodeFeedback", g.transform).Add<MMFeedbacks>(); });
    }
}
