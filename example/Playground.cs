// The battle lobby's playground, away from the spawn points: Highlight, Gun2 and Gun3 with PlaySoundOnUse on
// their onUse, and a WeaponDetecter with a practice weapon to touch.
using Fusion;
using ThrowBuild;
using UnityEngine;
using UnityEngine.Events;
using static Build;

static partial class Scenes
{
    static void Playground()
    {
        var highlight = Box("HighlightCube", null, new Vector3(20, 0.5f, -10), Vector3.one);
        highlight.Add<NetworkObject>();
        Material(highlight, "CubeMaterial");
        var h = highlight.Add<Highlight>(x => Set(x, "renderers", new System.Collections.Generic.List<Renderer> { highlight.GetComponent<Renderer>() }));
        Set(h, "color", new Color(1, 0.5f, 0));

        for (int i = 2; i <= 3; i++)
        {
            var gun = Box("Gun" + i, null, new Vector3(20 + 2 * i, 0.5f, -14), new Vector3(0.4f, 0.4f, 0.8f), true, "Weapon");
            gun.Add<NetworkObject>();
            Body(gun, true);
            var sound = gun.Add<PlaySoundOnUse>(p => Set(p, "clip", new AudioClip("GunShot" + i)));
            var onUse = new UnityEvent();
            onUse.AddListener(sound.PlayClip);
            if (i == 2) Set(gun.Add<Gun2>(), "onUse", onUse);
            else Set(gun.Add<Gun3>(), "onUse", onUse);
        }

        var detecter = Box("WeaponDetecter", null, new Vector3(30, 0.5f, -14), new Vector3(0.5f, 0.5f, 0.5f), true);
        Body(detecter, true);
        detecter.Add<WeaponDetecter>();
    }
}
